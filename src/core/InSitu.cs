namespace nsoftware.core {
	using System;
	using System.Collections;
	class InSitu : ipe81cn
	{
		private static string DescriptionPath = "/InSituTestRequest/Description";

	private static string TransmissionPath = "/InSituTestRequest/Transmission";

	private static string InstructionsPath = "/InSituTestRequest/Instructions";

	public string bdx = "";

	public string bdy = "";

	public string bdz = "";

	public string bea = "";

	public string beb = "";

	public string bec = "";

	public string bed = "";

	public string bee = "";

	public string bef = "";

	public string beg = "";

	public string beh = "";

	public string bei = "";

	private ipe81bv xmlParser = new ipe81bv(null, new Object());

	public string ben = "";

	private ipe81gf testCase = null;

	/// <summary>  Setters to set fields that are used throughout the InSituCS Class. </summary>
	public void f(string participantId)
	{
		bdx = participantId;
	}

	public void q(string folder)
	{
		// A trailing backslash is added so that file names can be appended to the folder by plain
		// string concatenation.
		if (!(folder.EndsWith("\\"))) folder += "\\";
		bdy = folder;
	}

	public void n(string folder)
	{
		if (!(folder.EndsWith("\\"))) folder += "\\";
		bdz = folder;
	}

	public string d()
	{
		return bdz;
	}

	public void c(string folder)
	{
		if (!(folder.EndsWith("\\"))) folder += "\\";
		bea = folder;
	}

	public string c()
	{
		return bea;
	}

	public void i(string folder)
	{
		if (!(folder.EndsWith("\\"))) folder += "\\";
		beb = folder;
	}

	public string b()
	{
		return beb;
	}

	public void j(string folder)
	{
		if (!(folder.EndsWith("\\"))) folder += "\\";
		bec = folder;
	}

	public string e()
	{
		return bec;
	}

	public void s(string folder)
	{
		if (!(folder.EndsWith("\\"))) folder += "\\";
		bed = folder;
	}

	public void t(string value)
	{
		bee = value;
	}

	public void l(string value)
	{
		bef = value;
	}

	public void g(string value)
	{
		beg = value;
	}

	public void o(string value)
	{
		beh = value;
	}

	public void r(string value)
	{
		bei = value;
	}

	/*
	Parses the requirement and the response ID of an instruction element.
	Returns null if the instruction is not meant for this participant.*/
	public ipe81ks p(string path)
	{
		try
		{
			/*Create structure that is returned*/
			ipe81ks report = new ipe81ks();
			xmlParser.al(path);
			string participantId = GetAttrValue(path, "ParticipantID");

			/*Should we even handle this instruction? If not return nothing.*/
			if (!participantId.Equals(bdx)) return null;
			string requirement = GetAttrValue(path, "Requirement");
			string responseId = GetAttrValue(path, "ResponseID");
			// Any requirement text other than Always, Optional or WhenFailed leaves the report's
			// requirement at its default value.
			if (requirement.Equals("Always")) report.a = ipe81cn.a; else if (requirement.Equals("Optional")) report.a = ipe81cn.c; else if (requirement.Equals("WhenFailed")) report.a = ipe81cn.b;
			report.b = responseId;
			return report;
		}
		catch (System.Exception)
		{
			// Any parse failure is treated the same as an instruction addressed to another
			// participant.
			return null;
		}
	}

	/*
	Parses the XML upload instructions.
	Returns null for no report.*/
	public ipe81i2 k(string path)
	{
		try
		{
			ipe81ks report = p(path);
			if (report == null) return null;
			ipe81i2 upload = new ipe81i2();
			((ipe81ks)upload).a = report.a;
			((ipe81ks)upload).b = report.b;
			string format = GetAttrValue(path, "Format"); //Can be: Transport or Payload
			if (format.Equals("Transport")) upload.a = ipe81cn.d; else if (format.Equals("Payload")) upload.a = ipe81cn.e;

			/*Multipart index is useful for signature, compression and encryption */
			try
			{
				string appliesToPath = path + "/AppliesTo";
				// MultipartIndex is optional; a missing or non-numeric value throws in ToInt32 and
				// is swallowed, leaving the index at its default.
				upload.b = System.Convert.ToInt32(GetAttrValue(appliesToPath, "MultipartIndex"));
			}

			catch
			{
			}

			return upload;
		}
		catch (System.Exception ex)
		{
			ben = ben + "" + ("[InSitu.cs] ParseUploadInstructions - Error: " + ex.Message + "\r\n");
			return null;
		}
	}

	/* Parses the Send instructions: the Report element and the Upload elements for payload and transport.*/
	public ipe81b5 h(string path)
	{
		/*Do we have to make a report according to this element? */
		if (!GetAttrValue(path, "ParticipantID").Equals(bdx)) return null;
		ipe81b5 instructions = new ipe81b5();
		xmlParser.al(path);
		// Child indexes in the parser path syntax are 1-based, so the loop runs 1..count
		// inclusive.
		int childCount = xmlParser.ao().Count;
		for (int index = 1; index <= childCount; index++)
		{
			string childPath = path + "/[" + index + "]";
			xmlParser.al(childPath);
			string elementName = xmlParser.ap();
			if (elementName.Equals("Report")) instructions.a = p(childPath); else if (elementName.Equals("Upload"))
			{
				ipe81i2 upload = k(childPath);
				if (upload != null)
				{
					// Payload-format uploads accumulate in a list (one per multipart part), but
					// only the last Transport-format upload is kept.
					if (upload.a == ipe81cn.e) instructions.b.Add(upload); else if (upload.a == ipe81cn.d) instructions.c = upload;
				}
			}
		}

		return instructions;
	}

	public ipe81d9 e(string path)
	{
		/*Do we have to verify this element? */
		if (!GetAttrValue(path, "ParticipantID").Equals(bdx)) return null;
		ipe81d9 instructions = new ipe81d9();
		xmlParser.al(path);
		int childCount = xmlParser.ao().Count;
		for (int index = 1; index <= childCount; index++)
		{
			string childPath = path + "/[" + index + "]";
			xmlParser.al(childPath);
			string elementName = xmlParser.ap();
			if (elementName.Equals("Report")) instructions.a = p(childPath); else if (elementName.Equals("Upload"))
			{
				ipe81i2 upload = k(childPath);
				if (upload != null)
				{
					if (upload.a == ipe81cn.e) instructions.b.Add(upload); else if (upload.a == ipe81cn.d) instructions.c = upload;
				}
			}
		}

		// The parser cursor was moved by the child loop above, so it is reset to the instruction
		// element before counting children again.
		try
		{
			xmlParser.al(path);
			int verifyCount = xmlParser.ao().Count;
			for (int index = 1; index <= verifyCount; index++)
			{
				string childPath = path + "/[" + index + "]";
				xmlParser.al(childPath);
				if (xmlParser.ap().Equals("Verify"))
				{
					string aspect = GetAttrValue(childPath, "VerificationAspect"); //Can be Encryption, Signature, Compression, and Content-Disposition
					// Only one report each is kept for Encryption, Signature and Compression (a
					// later Verify element overwrites an earlier one); Content-Disposition checks
					// are all kept.
					if (aspect.Equals("Encryption")) instructions.d = p(childPath); else if (aspect.Equals("Signature")) instructions.e = p(childPath); else if (aspect.Equals("Compression")) instructions.f = p(childPath); else if (aspect.Equals("Content-Disposition"))
					{
						ipe81ks verification = p(childPath);
						instructions.g.Add(verification);
					}
				}

			}
		}

		catch (System.Exception ex)
		{
			ben = ben + "" + ("[InSitu.cs] ParseReceiveInstructions - Error: " + ex.Message + "\r\n");
		}

		return instructions;
	}

	/*Get an attribute value from an element in XML at path.*/
	private string GetAttrValue(string path, string attribute)
	{
		try
		{
			xmlParser.al(path);
			// Errors are appended to the debug log and an empty string is returned, so a missing
			// element looks the same as an absent attribute to callers.
			return FindAttribute(attribute);
		}

		catch (System.Exception ex)
		{
			ben = ben + "" + ("[InSitu.cs] GetAttrValue(" + path + ", " + attribute + ") - Error: " + ex.Message + "\r\n");
			return "";
		}
	}

	private string FindAttribute(string name)
	{
		foreach (ipe81o attribute in xmlParser.av())
		{
			if (attribute.c().Equals(name))
			{
				return attribute.a();
			}
		}
		// An absent attribute yields an empty string, never null, so callers can call Equals on
		// the result.
		return "";
	}

	/*Only called when value can be either true or false.*/
	private bool IsTrue(string value)
	{
		string lowered = value.ToLower();
		// Matching is case-insensitive for "true"; an empty string from a missing attribute counts
		// as false.
		return ((lowered.Equals("true")) || (lowered.Equals("1")));
	}

	/*Parses XML file at fileName
	Does NOT handle any multiparts!!*/
	public ipe81gf m(string fileName)
	{
		ben = ben + "" + ("[InSitu.cs] Parse XML requested. Filename: " + fileName + "\r\n");
		ipe81gf test = new ipe81gf();
		test.ac = null;
		// The parser is reset and then loaded from the file; every later path lookup relies on
		// this document being the current one.
		xmlParser.ax();
		xmlParser.g(true);
		xmlParser.ap(fileName);

		/* Get info from Description part */
		xmlParser.al(DescriptionPath + "/TargetParticipant");
		string targetParticipant = xmlParser.au();
		test.h = GetAttrValue(DescriptionPath + "/Reason", "Protocol");
		// Only AS2 and AS1 are accepted; anything else, including a missing Reason element, aborts
		// parsing.
		if ((!test.h.Equals("AS2")) && (!test.h.Equals("AS1"))) throw new System.Exception("Wrong protocol.");

		/* Get info from Transmission part including filenames of all payloads.*/
		if (GetAttrValue(TransmissionPath + "/Payload", "Type").Equals("Multipart-Related"))
		{
			xmlParser.al(TransmissionPath + "/Payload");
			int partCount = xmlParser.ao().Count;
			for (int index = 1; index <= partCount; index++)
			{
				xmlParser.al(TransmissionPath + "/Payload/[" + index + "]");
				if (xmlParser.ap().Equals("PayloadPart"))
				{
					string partFileName = GetAttrValue(TransmissionPath + "/Payload/[" + index + "]", "Filename");
					test.v.Add(partFileName);
					string contentType = "application/" + GetAttrValue(TransmissionPath + "/Payload/[" + index + "]", "Type").ToLower();
					// Payload types map to "application/<type lowercased>", with "binary" mapped
					// to octet-stream. Example: Type="EDIFACT" gives "application/edifact".
					if (contentType.Equals("application/binary")) contentType = "application/octet-stream";
					test.w.Add(contentType);
				}
			}
		}

		else
		{
			// v (file names) and w (content types) are filled in parallel, so index n in one
			// always matches index n in the other.
			test.v.Add(GetAttrValue(TransmissionPath + "/Payload", "Filename"));
			string contentType = "application/" + GetAttrValue(TransmissionPath + "/Payload", "Type").ToLower();
			if (contentType.Equals("application/binary")) contentType = "application/octet-stream";
			test.w.Add(contentType);
		}

		/*List the files that are present in the payload folder*/
		System.IO.DirectoryInfo payloadFolder = new System.IO.DirectoryInfo("" + c());
		System.IO.FileInfo[] files = payloadFolder.GetFiles();
		System.IO.FileInfo file = null;
		for (int index = 0; index < files.Length; index++)
		{
			file = files[index];
			System.Console.WriteLine(file.Name);
		}

		test.b = GetAttrValue(TransmissionPath + "/Originator", "ParticipantID");
		test.c = GetAttrValue(TransmissionPath + "/Recipient", "ParticipantID");
		test.ae = false;
		test.ad = false;

		/* Get the info from Settings part*/
		if (test.b.Equals(bdx))
		{
			/*We are the originator.*/
			test.ad = true;
		}

		if (test.c.Equals(bdx))
		{
			/*We are the recipient.*/
			test.ae = true;
		}

		ben = ben + "" + ("[InSitu.cs] Sender: " + test.b + "; Receiver: " + test.c + "\r\n");

		/*Dismiss this case here*/
		if ((!test.ad) && (!test.ae)) throw new System.Exception("Target system is not the originator or recipient.");

		/*whether the receiving node MUST be able to support SSL/TLS*/
		test.i = IsTrue(GetAttrValue(TransmissionPath + "/Settings/Transport/HTTP", "TLS"));
		test.g = GetAttrValue(TransmissionPath + "/Settings/Transport/SMTP", "To");

		/*whether the payload MUST be compressed. If the value="true", then the payload MUST be compressed.*/
		test.j = IsTrue(GetAttrValue(TransmissionPath + "/Settings/PayloadSecurity", "Compression"));

		/*whether the payload MUST be signed.*/
		test.k = IsTrue(GetAttrValue(TransmissionPath + "/Settings/PayloadSecurity", "Signed"));

		/*whether the payload MUST be encrypted.*/
		test.l = IsTrue(GetAttrValue(TransmissionPath + "/Settings/PayloadSecurity", "Encrypted"));
		test.f = GetAttrValue(TransmissionPath + "/Settings/Transport/HTTP", "URL");

		ben = ben + "" + ("[InSitu.cs] Security: SSL: " + test.i + " Compression: " + test.j + "Sign: " + test.k + " Encrypt: " + test.l + "\r\n");
		if (test.l)
		{
			/*This gets the 3DES*/
			test.m = GetAttrValue(TransmissionPath + "/Settings/PayloadSecurity/Encryption/SymmetricAlgorithm", "Name");
			// Only 3DES is accepted for encryption; any other name aborts parsing.
			if (!test.m.Equals("3DES")) throw new System.Exception("Unsupported symmetric algorithm.");
			test.o = GetAttrValue(TransmissionPath + "/Settings/PayloadSecurity/Encryption/EncryptionCertificate", "Filename");
		}

		if (test.k)
		{
			/*This gets the SHA-1*/
			test.n = GetAttrValue(TransmissionPath + "/Settings/PayloadSecurity/Signature/HashAlgorithm", "Name");
			// Only SHA-1 is accepted for signing; any other name aborts parsing.
			if (!test.n.Equals("SHA-1")) throw new System.Exception("Unsupported hashing algorithm.");
			test.p = GetAttrValue(TransmissionPath + "/Settings/PayloadSecurity/Signature/SigningCertificate", "Filename");
		}

		/*Whether we need MDN*/
		try
		{
			xmlParser.al(TransmissionPath + "/Settings/MDN");
			test.s = IsTrue(GetAttrValue(TransmissionPath + "/Settings/MDN", "Signed"));
			if (test.s)
			{
				test.q = GetAttrValue(TransmissionPath + "/Settings/MDN/SigningCertificate", "Filename");
			}

			test.t = IsTrue(GetAttrValue(TransmissionPath + "/Settings/MDN", "Sync"));
			test.r = true;
		}

		catch (System.Exception)
		{
			test.r = false;
		}

		/*If we have an ASYNC MDN... */
		if ((test.r) && (!test.t))
		{
			try
			{
				/*...get the receipt delivery option*/
				string deliveryOption = GetAttrValue(TransmissionPath + "/Settings/MDN", "Receipt-Delivery-Option");
				if (deliveryOption.Equals(""))
				{
					ben += "" + ("[InSitu.cs] Error: No Receipt-Delivery-Option for async MDN.\r\n");
					test.u = false;
				}

				else
				{
					ben = ben + "" + ("[InSitu.cs] ReceiptDeliveryOption in test case: " + deliveryOption + "\r\n");
					// The receipt URL counts as secure if "HTTPS" appears anywhere in it, in any
					// case.
					test.u = !(deliveryOption.ToUpper().IndexOf("HTTPS") == -1);
				}

			}
			catch (System.Exception)
			{
			}

		}
		if (test.h.Equals("AS2"))
		{
			test.d = GetAttrValue(TransmissionPath + "/Settings/Headers", "AS2-From");
			test.e = GetAttrValue(TransmissionPath + "/Settings/Headers", "AS2-To");
		}

		else if (test.h.Equals("AS1"))
		{
			test.d = GetAttrValue(TransmissionPath + "/Settings/Headers", "AS-From");
			test.e = GetAttrValue(TransmissionPath + "/Settings/Headers", "AS-To");
		}

		// For AS1 the values come from the AS-From and AS-To headers but are still logged under
		// the AS2 labels.
		ben = ben + "" + ("[InSitu.cs] AS2From: " + test.d + "; AS2To: " + test.e + "\r\n");
		xmlParser.al(InstructionsPath);
		int instructionCount = xmlParser.ao().Count;
		for (int index = 1; index <= instructionCount; index++)
		{
			/* Walk through all instructions*/
			String instructionPath = InstructionsPath + "/[" + index + "]";
			String participantId = GetAttrValue(instructionPath, "ParticipantID");
			if (participantId.Equals(bdx))
			{
				// The cursor must be on the instruction element because ap() below reads the
				// current element's name; h and e move the cursor, but each branch re-reads it
				// only after that.
				xmlParser.al(instructionPath);

				/* Parse SEND Instructions */
				if (xmlParser.ap().Equals("Send"))
				{
					/*Originator*/
					if (test.ad)
					{
						if (GetAttrValue(instructionPath, "DataType").Equals("Payload")) test.y = h(instructionPath);
					}

					/*Recipient*/
					if (test.ae)
					{
						if (GetAttrValue(instructionPath, "DataType").Equals("MDN")) test.z = h(instructionPath);
					}
				}

				/* Parse RECEIVE Instructions */
				if (xmlParser.ap().Equals("Receive"))
				{
					/*Originator*/
					if (test.ad)
					{
						if (GetAttrValue(instructionPath, "DataType").Equals("MDN")) test.ab = e(instructionPath);
					}

					/*Recipient*/
					if (test.ae)
					{
						if (GetAttrValue(instructionPath, "DataType").Equals("Payload")) test.aa = e(instructionPath);
					}
				}
				// EvaluateTest is checked after the Send/Receive branches, which may have moved
				// the cursor, so this comparison reads the name of whatever element the cursor now
				// points to.
				string elementName = xmlParser.ap().ToString();
				if (elementName.Equals("EvaluateTest"))
				{
					test.ac = p(instructionPath);
				}
			}
		}

		ben += "" + ("[InSitu.cs] XML was successfully parsed.\r\n");
		return test;
	}

	/* A getter to retrieve the struct that holds all the parsed values. */
	public ipe81gf g()
	{
		return testCase;
	}

	/*  Parse the Test. */
	public void d(string testFileName)
	{
		try
		{
			testCase = m(bdz + testFileName);
		}

		catch
		{
			// Line breaks in the debug log become tab+CRLF, so the log sits indented inside the
			// exception message.
			throw new System.Exception("Could not parse test! DebugInfo: " + this.ben.Replace("\r\n", "\t\r\n"));
		}
		// The file name is stored without the folder prefix, so a(ipe81gf) can rebuild both the
		// source and the destination paths from it.
		testCase.a = testFileName;
	}

	/* Gets you the AS2-To value of the test.*/
	public string a()
	{
		return this.testCase == null ? "" : this.testCase.e;
	}

	/* Gets you the AS2-From value of the test.*/
	public string f()
	{
		return this.testCase == null ? "" : this.testCase.d;
	}

	/* Copies a Test's file from the test folder to the outbox and deletes it in the test folder. */
	public string a(ipe81gf test)
	{
		string testFileName = test.a;
		string errors = "";
		try
		{
			// Copy comes before delete so the test file is not lost when the copy fails; a failed
			// copy returns its error without deleting, and a delete error is appended after " | ".
			System.IO.File.Copy(bdz + testFileName, bec + testFileName);
		}

		catch (System.Exception ex)
		{
			errors += ex.Message;
			return errors;
		}
		try
		{
			System.IO.File.Delete(bdz + testFileName);
		}

		catch (System.Exception ex)
		{
			errors = errors + " | " + ex.Message;
		}
		return errors;
	}

	/* Here comes the configuration and the real call to the sender. */
	public string a(ipe81ew sender)
	{
		try
		{
			ipe81q settings = new ipe81q(null, this);
			settings.s(bdy);
			settings.q("self");
			// This check comes after the settings object is created but before any use of testCase
			// fields.
			if (testCase == null) throw new System.Exception("No test case!");
			ipe81j payload = sender.a9(); //InSituSender

			// The first payload file is the main body, and every later file is added as an extra
			// part. An empty file list throws here and the error is returned through the catch
			// below.
			payload.b(bea + (string)testCase.v[0]);
			payload.c((string)testCase.w[0]);
			if (testCase.v.Count > 1)
			{
				int index = 1;
				for (; index < testCase.v.Count; index++)
				{
					ipe81im part = new ipe81im(bea + (string)testCase.v[index]);
					sender.ah().Add(part);
				}
			}

			/*PayloadParts*/
			sender.apq = testCase.d;
			sender.apr = testCase.e;
			sender.apy = this.bed;
			ben += "" + ("[InSitu.cs] Performing test. AS2From: " + sender.apq + "; AS2To = " + sender.apr + "\r\n");

			/*Time to load all the information personal to the participant*/
			if (settings.j() == null) throw new System.Exception("Could not load personal information.");
			sender.ba(testCase.f); //HTTP URL
			if (testCase.i) //SSL for outgoing connection.
			{
				sender.p(true);
			}

			// Compression is switched on by passing 1.
			if (testCase.j) sender.b(1);
			if (testCase.k) //Signature
			{
				sender.e(settings.ad());
			}

			if (!testCase.l) //Encryption
			{
				// Without encryption the recipient certificate is cleared, so a value left by an
				// earlier run is not used.
				sender.ad("");
			}
			else
			{
				// Certificate file names from the test file are resolved against the test folder,
				// not the payload folder.
				sender.b(new ipe81i(System.IO.Path.Combine(bdz, testCase.o))); /*Load in our recipient's encryption cert */
			}

			/*MDN Stuff*/
			if (testCase.r)
			{
				sender.w(sender.apq);
				if (!testCase.s) //Signature of MDN
				{
					/*If not signed MDN, there is no need for a certificate*/
					sender.t("");
				}

				else
				{
					sender.d(new ipe81i(System.IO.Path.Combine(bdz, testCase.q)));
				}

				if (!testCase.t) //Async MDN
				{
					if (testCase.u) //SSL
					{
						/*If the test case demands an https URL... */
						sender.ac(settings.l("AsyncMDNSSLUrl"));
					}
					else/*Else get the standard URL from the settings.*/
					{
						sender.ac(settings.x());
					}

				}

			}

			ben += "[InSitu.cs] Set all InSitu configuration.";

			/*Send InSituCS data to InSituSender*/
			sender.a(testCase);
			sender.a(this);
		}

		catch (System.Exception ex)
		{
			// Errors during configuration return before the send, so no test is run on a
			// half-configured sender.
			return " ERROR: " + ex.Message + "; \r\nDebug Info: " + ben;
		}

		/*DO IT! */
		try
		{
			sender.ai();
			ben += "" + ("[InSitu.cs] InSitu test was successful.");
			return "OK";
		}

		catch (System.Exception ex)
		{
			// Errors during the send itself include the sender's own debug info instead of this
			// object's log.
			return "[InSitu.cs] ERROR in InSitu: " + sender.bi("debuginfo") + " - " + ex.Message;
		}

	}

	}

}
