// tests are added per issue
