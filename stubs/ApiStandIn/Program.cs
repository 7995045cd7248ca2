// Stand-in for the company's API server (https://api.company.example, Config.BaseUri) and the
// other hosts that src/ calls by HttpClient (listed in the file "hosts" beside this one).
// Usage: dotnet ApiStandIn.dll DATA [--pem PATH]   (or env API_STANDIN_PEM; default /tmp/jalveto-api.pem)
JalveTo.ApiStandIn.ApiServer.Start(args[0], JalveTo.ApiStandIn.ApiServer.PemPath(args)).WaitForShutdown();
