/*
 * Tests ClientWS against a local HttpListener service that each test instance starts on a free
 * port and closes in Dispose. The tests cover the Base64 helper and the certificate callbacks.
 * They also check that ProcessaXML and SendMessage return either the service reply or a Falha XML
 * document, and never throw.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Xml;
using AlnoRa;
using Xunit;

public class ClientWSTests : IDisposable
{
	const string Pedido = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><Soma><a>1</a></Soma></soap:Body></soap:Envelope>";

	readonly HttpListener servico;
	readonly ClientWS ws = new ClientWS();

	public ClientWSTests()
	{
		ws.strURL = UrlLivre();
		ws.wsNameSpace = "http://tempuri.org/";
		servico = ServiceTeste.Inicia(ws.strURL);
	}

	public void Dispose()
	{
		servico.Close();
	}

	static string UrlLivre()
	{
		// Binding to port 0 makes the OS assign a free port, which is released again so the
		// service can bind to it.
		TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
		tcp.Start();
		int porta = ((IPEndPoint)tcp.LocalEndpoint).Port;
		tcp.Stop();
		return "http://localhost:" + porta + "/";
	}

	static XmlDocument Xml(string texto)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(texto);
		return doc;
	}

	static string Erro(string falha)
	{
		// Failures come back as XML with root Falha, and the message sits in its Erro child.
		return Xml(falha).SelectSingleNode("/Falha/Erro").InnerText;
	}

	[Fact]
	public void GetByteArrayDaBase64DosBytesUtf8()
	{
		Assert.Equal("YWI=", ws.GetByteArray("ab"));
		// The ã takes two UTF-8 bytes, so "não" encodes four bytes rather than three.
		Assert.Equal("bsOjbw==", ws.GetByteArray("não"));
	}

	[Fact]
	public void CertificadoSoAceitoSemErros()
	{
		Assert.True(ws.CheckValidationResult(null, null, null, SslPolicyErrors.None));
		Assert.False(ws.CheckValidationResult(null, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
		// The policy takes an integer problem code, and 0 means no problem.
		AcceptAllCertificatePolicy politica = new AcceptAllCertificatePolicy();
		Assert.True(politica.CheckValidationResult(null, null, null, 0));
		Assert.False(politica.CheckValidationResult(null, null, null, -2146762487));
	}

	[Fact]
	public void ProcessaXMLDevolveARespostaDoServico()
	{
		XmlElement resposta = Xml(ws.ProcessaXML(Pedido, "Soma")).DocumentElement["Body", "http://schemas.xmlsoap.org/soap/envelope/"]["SomaResponse", "http://tempuri.org/"];
		// The echoed Soma carries xmlns="", so it stays unqualified inside the tempuri
		// SomaResponse.
		Assert.Equal("<Soma xmlns=\"\"><a>1</a></Soma>", resposta.InnerXml);
	}

	[Fact]
	public void ProcessaXMLDevolveFalhaEmVezDeLancar()
	{
		Assert.Contains("O pedido não é um envelope SOAP com Body.", Erro(ws.ProcessaXML("<a/>", "Soma")));
		string semUrl = "Método não encontrado ou URL não definida.";
		Assert.Equal(semUrl, Erro(new ClientWS().ProcessaXML(Pedido, "Soma")));
		Assert.Equal(semUrl, Erro(new ClientWS().SendMessage(Pedido, "Soma")));
		ws.strURL = " ";
		Assert.Equal(semUrl, Erro(ws.ProcessaXML(Pedido, "Soma")));
		ws.strURL = UrlLivre();
		// Nothing listens on a fresh free port, so the connection fails. The message text varies
		// by platform, so the test only checks that it is not empty.
		Assert.NotEmpty(Erro(ws.ProcessaXML(Pedido, "Soma")));
	}

	[Fact]
	public void SendMessageDevolveARespostaOuAMensagemDaExcecao()
	{
		Assert.Contains("<SomaResponse xmlns=\"http://tempuri.org/\">", ws.SendMessage(Pedido, "Soma"));
		// A body that is not XML draws an HTTP 500, and the status code appears in the returned
		// message.
		Assert.Contains("(500)", Erro(ws.SendMessage("nada", "Soma")));
	}
}
