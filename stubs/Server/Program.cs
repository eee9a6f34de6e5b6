// Stand-in for the game's servers: starts the HTTP provider/API and the socket on 127.0.0.1:SERVER_PORT (default 5080).
using System;
using Microsoft.Extensions.Hosting;

int port = int.TryParse(Environment.GetEnvironmentVariable("SERVER_PORT"), out int p) ? p : 5080;
var app = GameServer.Start(port);
app.WaitForShutdown();
