// SKELETON (issue 5): the control panel stand-in.
namespace ControlPanel { static class Program { static void Main() { } } }
