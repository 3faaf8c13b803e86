// Stand-in for the alarm panel (a device that can't run here).
// Usage: DeviceSimulator [--udp PORT] [--tcp PORT] [--serial NAME] [--key "01 02 03 04 05 06 07 08"]
// Then type on its input: "key XX XX XX XX XX XX XX XX" places a key on the reader, "nokey" takes it away,
// "journal CODE" adds a journal message, "quit" stops.
using DAL.Enums;
using DeviceSimulator;
using System.Globalization;

var panel = new Panel();
using var server = new PanelServer(panel);
string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? string.Empty;
byte[] ParseKey(string text) => [.. text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => byte.Parse(s, NumberStyles.HexNumber))];

if (Option("--key") != string.Empty)
{
    panel.KeyOnReader = ParseKey(Option("--key"));
}

Console.WriteLine($"Стенд панели: серийный номер {panel.Context.Manufacture.SerialNumber}, MAC {panel.Context.Manufacture.MacAddressToString()}, пароль {Panel.Password}");
if (Option("--udp") != string.Empty)
{
    Console.WriteLine($"UDP 127.0.0.1:{server.StartUdp(int.Parse(Option("--udp")))}");
}

if (Option("--tcp") != string.Empty)
{
    Console.WriteLine($"TCP 127.0.0.1:{server.StartTcp(int.Parse(Option("--tcp")))}");
}

if (Option("--serial") != string.Empty)
{
    server.StartSerial(Option("--serial"));
    Console.WriteLine($"Порт {Option("--serial")}");
}

string? line;
while ((line = Console.ReadLine()) != null && line != "quit")
{
    if (line.StartsWith("key "))
    {
        panel.KeyOnReader = ParseKey(line[4..]);
    }
    else if (line == "nokey")
    {
        panel.KeyOnReader = null;
    }
    else if (line.StartsWith("journal "))
    {
        panel.AddJournal((JournalCode)ushort.Parse(line[8..]));
    }
}

if (line == null)
{
    Thread.Sleep(Timeout.Infinite);
}
