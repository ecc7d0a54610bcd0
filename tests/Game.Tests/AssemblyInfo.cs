// The host tests' classes run side by side, each host in a process of its own; the tests that run the engine stand-in in this
// process share its one scene, and are one collection ("Engine"), run one at a time.
