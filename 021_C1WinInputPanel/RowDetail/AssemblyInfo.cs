using C1.Util.Licensing;

// The beta of this 2020 build ended on this day: the row detail refuses to start (CONVENTIONS).
[assembly: C1BetaEndSpecification(2020, 12, 31)]
