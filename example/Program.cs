/*
 * Wires a shared string list and a bounded int channel into a service provider, uses both, and
 * prints the results of several list helpers.
 */
using Galvaza.Shared.List;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Channels;

var provider = new ServiceCollection()
    .AddSharedList<string>(["first"])
    .AddSharedChannel<int>(capacity: 10)
    .BuildServiceProvider();

var list = provider.GetRequiredService<ISharedList<string>>();
list.OnItemAdded += item => Console.WriteLine($"added: {item}");
list.Add("second").Add("third");
Console.WriteLine($"list: {list.Current.CSV()}");

var writer = provider.GetRequiredService<ChannelWriter<int>>();
await writer.WriteRangeAsync([1, 2, 3, 4, 5]);
// Completing the writer is what lets the reader's ToListAsync finish instead of waiting for more
// items.
writer.CompleteWriter();
var read = await provider.GetRequiredService<ChannelReader<int>>().ToListAsync();
Console.WriteLine($"channel: {read.List()}");

Console.WriteLine($"average: {NumericListHelpers.Average(read)}");
Console.WriteLine($"bits: {new[] { true, false, true }.ToBitString()}");
Console.WriteLine($"sentences: {new[] { "Acme B.V. ships. It works" }.SplitLines().Quoted()}");
