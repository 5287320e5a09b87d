// Plays the host program: hands the plug-in a terminal, a terminal group, a restaurant and a log
// that prints each line with its level, loads the plug-in and unloads it.
using System;
using Resto.Front.Api;

var host = new Host();
PluginContext.Operations = host;
PluginContext.Log = host;
new Plugin.EntryPoint().Dispose();

class Host : IOperationService, ILog
{
    public Terminal GetHostTerminal() => new Terminal { Id = Guid.NewGuid(), Name = "Terminal 1" };
    public TerminalsGroup GetHostTerminalsGroup() => new TerminalsGroup { Id = Guid.NewGuid(), Name = "Hall" };

    public Restaurant GetHostRestaurant() => new Restaurant
    {
        Name = "Example restaurant", DepartmentCode = "001", CompanyName = "Example company",
        DepartmentId = Guid.NewGuid()
    };

    public void Info(string message) => Console.WriteLine($"Info: {message}");
    public void Warn(string message) => Console.WriteLine($"Warn: {message}");
    public void Error(string message) => Console.WriteLine($"Error: {message}");
    public void Error(string message, Exception exception) => Console.WriteLine($"Error: {message} {exception}");
}
