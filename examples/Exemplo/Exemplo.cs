// Does the part of the COM callers (VB6, VBScript, ASP): creates AlnoRa.ClientWS, sets strURL and
// wsNameSpace, and prints what the library returns. The request XML is read from standard input.
using System;

class Exemplo
{
	static void Main(string[] args)
	{
		AlnoRa.ClientWS ws = new AlnoRa.ClientWS();
		if (args.Length == 2 && args[0] == "GetByteArray") {
			Console.WriteLine(ws.GetByteArray(args[1]));
		} else if (args.Length == 4 && (args[0] == "ProcessaXML" || args[0] == "SendMessage")) {
			ws.strURL = args[1];
			ws.wsNameSpace = args[2];
			string xml = Console.In.ReadToEnd();
			Console.WriteLine(args[0] == "ProcessaXML" ? ws.ProcessaXML(xml, args[3]) : ws.SendMessage(xml, args[3]));
		} else {
			Console.Error.WriteLine("Uso: Exemplo ProcessaXML|SendMessage <url> <namespace> <metodo> < pedido.xml");
			Console.Error.WriteLine("     Exemplo GetByteArray <texto>");
			Environment.Exit(1);
		}
	}
}
