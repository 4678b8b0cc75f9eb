// SKELETON (issue 4): the host suite's sequence object.
