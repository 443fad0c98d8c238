using System.Net.Security;
using AlnoRa;
using Xunit;

public class ClientWSTests
{
	readonly ClientWS ws = new ClientWS();

	[Fact]
	public void GetByteArrayDaBase64DosBytesUtf8()
	{
		Assert.Equal("YWI=", ws.GetByteArray("ab"));
		Assert.Equal("bsOjbw==", ws.GetByteArray("não"));
	}

	[Fact]
	public void CertificadoSoAceitoSemErros()
	{
		Assert.True(ws.CheckValidationResult(null, null, null, SslPolicyErrors.None));
		Assert.False(ws.CheckValidationResult(null, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
		AcceptAllCertificatePolicy politica = new AcceptAllCertificatePolicy();
		Assert.True(politica.CheckValidationResult(null, null, null, 0));
		Assert.False(politica.CheckValidationResult(null, null, null, -2146762487));
	}
}
