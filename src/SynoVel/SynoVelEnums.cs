namespace nsoftware.SynoVel {
	#pragma warning disable

/// <summary>
/// Values count from 0 in declaration order, so reordering members changes their numbers.
/// </summary>
public enum As1receiverCompressionFormats
{
	cfNone,
	cfZlib,
}

public enum As1receiverSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	/// <summary>
	/// sslNone is 3, not 0, so a default value means automatic.
	/// </summary>
	sslNone,
}

public enum As1senderCompressionFormats
{
	cfNone,
	/// <summary>
	/// Spelled cfZLIB here but cfZlib in the receiver enums; in both cases it is 1.
	/// </summary>
	cfZLIB,
}

public enum As1senderSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

public enum As2receiverCompressionFormats
{
	cfNone,
	cfZlib,
}

public enum As2senderCompressionFormats
{
	cfNone,
	cfZLIB,
}

public enum As3receiverCompressionFormats
{
	cfNone,
	cfZlib,
}

public enum As3receiverSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

public enum As3senderCompressionFormats
{
	cfNone,
	cfZLIB,
}

public enum As3senderSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

/// <summary>
/// Thirteen members, from cstUser = 0 to cstP7BBlob = 12.
/// </summary>
public enum CertStoreTypes
{
	cstUser,
	cstMachine,
	cstPFXFile,
	cstPFXBlob,
	cstJKSFile,
	cstJKSBlob,
	cstPEMKeyFile,
	cstPEMKeyBlob,
	cstPublicKeyFile,
	cstPublicKeyBlob,
	cstSSHPublicKey,
	cstP7BFile,
	cstP7BBlob,
}

public enum FirewallTypes
{
	fwNone,
	fwTunnel,
	fwSOCKS4,
	fwSOCKS5,
}

public enum FtpsSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

public enum FtpsTransferModes
{
	tmDefault,
	tmASCII,
	tmBinary,
}

public enum OftpclientEncryptionAlgorithms
{
	encra3DES,
	encraAES,
}

public enum OftpclientVersions
{
	oftpVer12,
	oftpVer13,
	oftpVer14,
	oftpVer20,
}

public enum OftpclientVirtualFileFormats
{
	ffUnstructured,
	ffText,
	ffFixed,
	ffVariable,
}

public enum OftpclientVirtualFileSecurityLevels
{
	slNone,
	slEncrypted,
	slSigned,
	slEncryptedAndSigned,
}

public enum ProxyAuthSchemes
{
	authBasic,
	authDigest,
	authProprietary,
	/// <summary>
	/// authNone is 3 and sits between authProprietary and authNtlm, so it is not the default zero
	/// value.
	/// </summary>
	authNone,
	authNtlm,
	authNegotiate,
}

public enum ProxySSLTypes
{
	psAutomatic,
	psAlways,
	psNever,
	psTunnel,
}

public enum RnifreceiverEncryptionTypes
{
	etNoEncryption,
	etEncryptServiceContent,
	etEncryptPayloadContainer,
}

public enum RnifreceiverGlobalUsageCodes
{
	gucTest,
	gucProduction,
}

public enum RnifreceiverRNIFVersions
{
	v1,
	v2,
}

public enum RnifreceiverResponseTypes
{
	rtSync,
	rtAsync,
}

public enum RnifsenderEncryptionTypes
{
	etNoEncryption,
	etEncryptServiceContent,
	etEncryptPayloadContainer,
}

public enum RnifsenderGlobalUsageCodes
{
	gucTest,
	gucProduction,
}

public enum RnifsenderRNIFVersions
{
	v1,
	v2,
}

public enum RnifsenderResponseTypes
{
	rtSync,
	rtAsync,
}

public enum SFTPFileTypes
{
	/// <summary>
	///   A regular file.
	/// </summary>
	sftRegular = 1,
	/// <summary>
	///   A directory.
	/// </summary>
	sftDirectory,
	/// <summary>
	///   A symbolic link.
	/// </summary>
	sftSymLink,
	/// <summary>
	///   A special file.
	/// </summary>
	sftSpecial,
	/// <summary>
	///   An unknown file type.
	/// </summary>
	sftUnknown,
	/// <summary>
	/// Continues from sftUnknown = 5, so sftSocket is 6 and sftFIFO is 9.
	/// </summary>
	sftSocket,
	sftCharDevice,
	sftBlockDevice,
	sftFIFO,
}

public enum SftpSSHAuthModes
{
	/// <summary>
	/// amNone is 0, the default value.
	/// </summary>
	amNone,
	amMultiFactor,
	amPassword,
	amPublicKey,
	amKeyboardInteractive,
	amGSSAPIWithMic,
}

	#pragma warning restore
}
