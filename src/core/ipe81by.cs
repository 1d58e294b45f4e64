/*
 * Holds the fields of a ServiceHeader document, writes them out as XML in ei() and reads them back
 * in ej(), with a getter and setter for each field. The constructor calls ac(), which resets every
 * field except language and includeProlog through the setters. ei() and ej() both record
 * attachmentCount, which aj() later compares with attachments.a(). When a source message has been
 * supplied through a(message, start, source), ej() matches each manifest entry to a part of that
 * message instead of creating a new attachment object.
 */
using System;
using nsoftware.core.j2cs;
using System.Security.Cryptography;

namespace nsoftware.core
{
	class ipe81by : ipe81e9
	{

		ipe81g businessActivityId = new ipe81g();

		ipe81g language = new ipe81g();

		ipe81g fromRole = new ipe81g();

		ipe81g fromService = new ipe81g();

		/// <summary>
		/// Chooses whether ei() writes the inReplyTo block; ej() sets it from whether that element
		/// is found.
		/// </summary>
		bool inReplyTo = false;

		ipe81g replyActionCode = new ipe81g();

		ipe81g replyMessageStandard = new ipe81g();

		ipe81g replyStandardVersion = new ipe81g();

		ipe81g replyTrackingId = new ipe81g();

		ipe81g toRole = new ipe81g();

		ipe81g toService = new ipe81g();

		nsoftware.core.j2cs.ipe81g attachments = new nsoftware.core.j2cs.ipe81g();

		/// <summary>
		/// Set from attachments.a() after the manifest loop in ei() and after the count check in
		/// ej(); aj() compares against it.
		/// </summary>
		int attachmentCount = 0;

		bool isAction = false;

		ipe81g actionCode = new ipe81g();

		ipe81g messageStandard = new ipe81g();

		ipe81g standardVersion = new ipe81g();

		bool isSignal = false;

		ipe81g signalCode = new ipe81g();

		ipe81g signalVersion = new ipe81g();

		/// <summary>
		/// 0 is written as Test and 1 as Production; ej() maps test and production back to these
		/// values.
		/// </summary>
		int usageCode = 0;

		ipe81g payloadBindingId = new ipe81g();

		ipe81g pipCode = new ipe81g();

		ipe81g pipInstanceId = new ipe81g();

		ipe81g pipVersion = new ipe81g();

		nsoftware.core.j2cs.ipe81g qualityOfService = new nsoftware.core.j2cs.ipe81g();

		ipe81g partnerDomain = new ipe81g();

		ipe81g partnerBusinessId = new ipe81g();

		ipe81g partnerLocationId = new ipe81g();

		ipe81g partnerUrl = new ipe81g();

		/// <summary>
		/// Chooses between KnownInitiatingPartner and UnknownInitiatingPartner in both ei() and
		/// ej(); it is true by default and after ac().
		/// </summary>
		bool knownPartner = true;

		/// <summary>
		/// sourceMessage, attachmentStart and attachmentSource come from a(message, start, source)
		/// and are read only by ej() when matching manifest entries to message parts.
		/// </summary>
		ipe81b6 sourceMessage = null;

		int attachmentStart = 0;

		string attachmentSource = "";

		/// <summary>
		/// Controls the XML declaration and DOCTYPE lines at the top of ei() output; ac() does not
		/// reset it.
		/// </summary>
		bool includeProlog = true;

		public ipe81by(Object owner) : base(owner, "Service")
		{
			ac();
		}

		/// <summary>
		/// The pair b(false) then c(false) ends with isAction true and isSignal false: b(false)
		/// sets isSignal true and isAction false, then c(false) sets isAction true and isSignal
		/// false.
		/// </summary>
		protected internal void ac()
		{
			try
			{
				k(ipe81cg.d);
				c(ipe81cg.d);
				x(ipe81cg.d);
				e(false);
				e(ipe81cg.d);
				v(ipe81cg.d);
				l(ipe81cg.d);
				m(ipe81cg.d);
				w(ipe81cg.d);
				i(ipe81cg.d);
				attachments.Clear();
				b(false);
				aa(ipe81cg.d);
				p(ipe81cg.d);
				r(ipe81cg.d);
				c(false);
				j(ipe81cg.d);
				t(ipe81cg.d);
				a(0);
				y(ipe81cg.d);
				o(ipe81cg.d);
				ac(ipe81cg.d);
				s(ipe81cg.d);
				qualityOfService.Clear();
				// q sets partnerDomain, so after a reset the domain is DUNS rather than the
				// ipe81cg.d value the other strings receive.
				q("DUNS");
				z(ipe81cg.d);
				ab(ipe81cg.d);
				n(ipe81cg.d);
				d(true);
			}
			catch (ipe81dd)
			{
				// eat it
			}
			finally
			{
				// a1() runs even when a setter throws ipe81dd; the exception is swallowed, so
				// fields after the failing setter keep their old values.
				a1();
			}
		}

		protected internal override void aj()
		{
			// Sets ass when attachments.a() differs from the count recorded by the last ei() or
			// ej(), for example after a caller adds to the list returned by b().
			if (!(attachments.a() == attachmentCount))
			{
				ass = true;
			}
		}

		/// <summary>
		/// Stores the message whose parts ej() searches, the index where each search begins, and
		/// the value passed to attachment.a for every matched part.
		/// </summary>
		public void a(ipe81b6 message, int start, string source)
		{
			sourceMessage = message;
			attachmentStart = start;
			attachmentSource = source;
		}

		protected internal override string ei()
		{
			ipe81g xml = new ipe81g();
			ipe81g text = new ipe81g();
			int index;
			ipe81i4 attachment;
			ipe81jh element;

			if (includeProlog)
			{
				xml.e("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n");
				xml.e("<!DOCTYPE ServiceHeader SYSTEM \"ServiceHeader_MS_V02_00.dtd\">\r\n");
			}

			// Each a(xml, name, depth, true) is matched later by a(xml, name, depth) with the same
			// name and depth, and the depths follow the nesting, so adding an element means adding
			// both calls at the right depth.
			a(xml, "ServiceHeader", 0, true);
			a(xml, "ProcessControl", 1, true);
			a(xml, "ActivityControl", 2, true);
			a(xml, "BusinessActivityIdentifier", businessActivityId, 3);
			a(xml, "MessageControl", 3, true);
			a(xml, "fromRole", "GlobalPartnerRoleClassificationCode", fromRole, 4);
			a(xml, "fromService", "GlobalBusinessServiceCode", fromService, 4);

			// Written only when inReplyTo is set; messageStandard and standardVersion inside it
			// are skipped unless their c() is positive.
			if (inReplyTo)
			{
				a(xml, "inReplyTo", 4, true);
				a(xml, "ActionControl", 5, true);
				a(xml, "ActionIdentity", 6, true);
				a(xml, "GlobalBusinessActionCode", replyActionCode, 7);
				if (replyMessageStandard.c() > 0)
				{
					a(xml, "messageStandard", "FreeFormText", language.a(), replyMessageStandard, 7);
				}
				if (replyStandardVersion.c() > 0)
				{
					a(xml, "standardVersion", "VersionIdentifier", replyStandardVersion, 7);
				}
				a(xml, "ActionIdentity", 6);
				a(xml, "messageTrackingID", "InstanceIdentifier", replyTrackingId, 6);
				a(xml, "ActionControl", 5);
				a(xml, "inReplyTo", 4);
			}

			a(xml, "Manifest", 4, true);
			// One Attachment element per entry, in list order; the description is written only
			// when its c() is positive.
			for (index = 0; index < attachments.a(); ++index)
			{
				attachment = (ipe81i4)attachments.b(index);
				a(xml, "Attachment", 5, true);
				text.a(attachment.c());
				if (text.c() > 0)
				{
					a(xml, "description", "FreeFormText", language.a(), text, 6);
				}
				text.a(attachment.a());
				a(xml, "GlobalMimeTypeQualifierCode", text, 6);
				text.a(attachment.b());
				// When text.d("cid:") is false, the URI is rebuilt as cid: followed by
				// attachment.b().
				if (!text.d("cid:"))
				{
					text.a("cid:");
					text.e(attachment.b());
				}
				a(xml, "UniversalResourceIdentifier", text, 6);
				a(xml, "Attachment", 5);
			}

			attachmentCount = attachments.a();
			text.a("");
			text.b(attachmentCount);
			a(xml, "numberOfAttachments", "CountableAmount", text, 5);

			a(xml, "ServiceContentControl", 5, true);
			// Only one of ActionIdentity or SignalIdentity is written, with action taking
			// precedence; when neither flag is set ServiceContentControl is left empty.
			if (isAction)
			{
				a(xml, "ActionIdentity", 6, true);
				a(xml, "GlobalBusinessActionCode", actionCode, 7);
				if (messageStandard.c() > 0)
				{
					a(xml, "messageStandard", "FreeFormText", language.a(), messageStandard, 7);
				}
				if (standardVersion.c() > 0)
				{
					a(xml, "standardVersion", "VersionIdentifier", standardVersion, 7);
				}
				a(xml, "ActionIdentity", 6);
			}
			else if (isSignal)
			{
				a(xml, "SignalIdentity", 6, true);
				a(xml, "GlobalBusinessSignalCode", signalCode, 7);
				a(xml, "VersionIdentifier", signalVersion, 7);
				a(xml, "SignalIdentity", 6);
			}
			a(xml, "ServiceContentControl", 5);
			a(xml, "Manifest", 4);

			a(xml, "toRole", "GlobalPartnerRoleClassificationCode", toRole, 4);
			a(xml, "toService", "GlobalBusinessServiceCode", toService, 4);
			a(xml, "MessageControl", 3);
			a(xml, "ActivityControl", 2);
			// A usageCode other than 0 or 1 writes no GlobalUsageCode element.
			switch (usageCode)
			{
				case 0:
					a(xml, "GlobalUsageCode", "Test", 2);
					break;
				case 1:
					a(xml, "GlobalUsageCode", "Production", 2);
					break;
			}
			if (payloadBindingId.c() > 0)
			{
				a(xml, "partnerDefinedPIPPayloadBindingId", "ProprietaryReferenceIdentifier", payloadBindingId, 2);
			}
			a(xml, "pipCode", "GlobalProcessIndicatorCode", pipCode, 2);
			a(xml, "pipInstanceId", "InstanceIdentifier", pipInstanceId, 2);
			a(xml, "pipVersion", "VersionIdentifier", pipVersion, 2);
			if (qualityOfService.a() > 0)
			{
				a(xml, "QualityOfServiceSpecification", 2, true);
				for (index = 0; index < qualityOfService.a(); ++index)
				{
					element = (ipe81jh)qualityOfService.b(index);
					a(xml, "QualityOfServiceElement", 3, true);
					a(xml, "QualityOfServiceClassificationCode", element.b(), 4);
					a(xml, "Value", element.a(), 4);
					a(xml, "QualityOfServiceElement", 3);
				}
				a(xml, "QualityOfServiceSpecification", 2);
			}
			a(xml, knownPartner ? "KnownInitiatingPartner" : "UnknownInitiatingPartner", 2, true);
			a(xml, "PartnerIdentification", 3, true);
			if (partnerDomain.c() > 0)
			{
				a(xml, "domain", "FreeFormText", language.a(), partnerDomain, 4);
			}
			a(xml, "GlobalBusinessIdentifier", partnerBusinessId, 4);
			if (partnerLocationId.c() > 0)
			{
				a(xml, "locationID", "Value", partnerLocationId, 4);
			}
			// Unknown partners get UniformResourceLocator after the business identifier; ej()
			// reads only the URL for them.
			if (!knownPartner)
			{
				a(xml, "UniformResourceLocator", partnerUrl, 4);
			}
			a(xml, "PartnerIdentification", 3);
			a(xml, knownPartner ? "KnownInitiatingPartner" : "UnknownInitiatingPartner", 2);
			a(xml, "ProcessControl", 1);
			a(xml, "ServiceHeader", 0);

			return xml.a();
		}

		protected internal override void ej()
		{
			// Paths are written relative to earlier lookups, for example toRole is reached as
			// ../../toRole/... from ServiceContentControl, so these calls depend on their order.
			a("/ServiceHeader/ProcessControl/ActivityControl", true);
			a(businessActivityId, "BusinessActivityIdentifier", "..", true);
			a("MessageControl", true);
			a(fromRole, "fromRole/GlobalPartnerRoleClassificationCode", "../..", true);
			a(fromService, "fromService/GlobalBusinessServiceCode", "../..", true);

			ipe81g description, mimeType, contentId;
			ipe81i4 attachment;
			nsoftware.core.j2cs.ipe81g parts;
			bool found;
			int index;
			String id, message;
			ipe81g countText;
			int count;
			ipe81g usage, qosCode, qosValue;

			// inReplyTo takes the result of the optional lookup, so a document without
			// inReplyTo/ActionControl clears the flag.
			if (inReplyTo = a("inReplyTo/ActionControl", false))
			{
				if (a("ActionIdentity", false))
				{
					a(replyActionCode, "GlobalBusinessActionCode", "..", true);
					if (a("messageStandard", false))
					{
						a(replyMessageStandard, "FreeFormText", "../..", true);
					}
					if (a("standardVersion", false))
					{
						a(replyStandardVersion, "VersionIdentifier", "../..", true);
					}
					al("..");
				}
				a(replyTrackingId, "messageTrackingID/InstanceIdentifier", "../../../..", true);
			}

			a("Manifest", true);
			// The index is attachments.a() + 1, so each entry added moves the lookup to the next
			// Attachment[n], and the loop ends at the first n not found.
			while (a("Attachment[" + (attachments.a() + 1) + "]", false))
			{
				description = new ipe81g();
				mimeType = new ipe81g();
				contentId = new ipe81g();
				if (a("description", false))
				{
					a(description, "FreeFormText", "../..", true);
				}
				a(mimeType, "GlobalMimeTypeQualifierCode", "..", true);
				a(contentId, "UniversalResourceIdentifier", "../..", true);
				contentId.a(4);
				attachment = null;
				if (sourceMessage != null)
				{
					parts = sourceMessage.h();
					found = false;
					index = attachmentStart;
					// Each search starts again at attachmentStart and stops at the first part for
					// which contentId.c(id) is true; if there is none, ipe81dd 3006 is thrown.
					while (index < parts.a() && !found)
					{
						attachment = (ipe81i4)parts.b(index);
						id = attachment.k();
						// The offsets 1 and id.Length - 1 passed to ipe81bl.a exclude a leading <
						// and a trailing > before the comparison.
						if (id.StartsWith("<"))
						{
							id = ipe81bl.a(id, 1);
						}
						if (id.EndsWith(">"))
						{
							id = ipe81bl.a(id, 0, id.Length - 1);
						}
						found = contentId.c(id);
						++index;
					}
					if (!(found))
					{
						message = "Cannot find attachment with matching content id.";
						throw new ipe81dd(3006, message);
					}
					attachment.a(attachmentSource);
				}
				else
				{
					// Without a source message, a new ipe81i4 is created from the parsed MIME type
					// instead.
					attachment = new ipe81i4();
					attachment.c(mimeType.a());
				}
				attachment.b(contentId.a());
				attachment.e(description.a());
				attachments.a((Object)attachment);
			}

			countText = new ipe81g();
			a(countText, "numberOfAttachments/CountableAmount", "../..", true);
			count = countText.b();
			// The declared count must equal the entries read: two Attachment elements with
			// CountableAmount 3 throw ipe81dd 3008.
			if (!(count == attachments.a()))
			{
				throw new ipe81dd(3008, "Invalid number of attachments.");
			}
			attachmentCount = count;

			a("ServiceContentControl", true);
			if (isAction = a("ActionIdentity", false))
			{
				a(actionCode, "GlobalBusinessActionCode", "..", true);
				if (a("messageStandard", false))
				{
					a(messageStandard, "FreeFormText", "../..", true);
				}
				if (a("standardVersion", false))
				{
					a(standardVersion, "VersionIdentifier", "../..", true);
				}
				a("..", true);
			}
			// The second argument is !isAction, so SignalIdentity is looked up as required only
			// when no ActionIdentity was found.
			if (isSignal = a("SignalIdentity", !isAction))
			{
				a(signalCode, "GlobalBusinessSignalCode", "..", true);
				a(signalVersion, "VersionIdentifier", "../..", true);
			}
			if (isAction && isSignal)
			{
				throw new ipe81dd(3008, "Cannot specify both a signal and an action.");
			}
			a(toRole, "../../toRole/GlobalPartnerRoleClassificationCode", "../..", true);
			a(toService, "toService/GlobalBusinessServiceCode", "../..", true);

			usage = new ipe81g();
			a(usage, "../../GlobalUsageCode", "..", true);
			// Only test and production are accepted, giving usageCode 0 and 1; any other value
			// throws ipe81dd 3008.
			if (usage.b("test"))
			{
				usageCode = 0;
			}
			else if (usage.b("production"))
			{
				usageCode = 1;
			}
			else
			{
				throw new ipe81dd(3008, "Unknown value for GlobalUsageCode.");
			}

			if (a("partnerDefinedPIPPayloadBindingId", false))
			{
				a(payloadBindingId, "ProprietaryReferenceIdentifier", "../..", true);
			}
			a(pipCode, "pipCode/GlobalProcessIndicatorCode", true);
			a(pipInstanceId, "../../pipInstanceId/InstanceIdentifier", true);
			a(pipVersion, "../../pipVersion/VersionIdentifier", "../..", true);
			if (a("QualityOfServiceSpecification", false))
			{
				qualityOfService.Clear();
				while (a("QualityOfServiceElement[" + (qualityOfService.a() + 1) + "]", false))
				{
					qosCode = new ipe81g();
					qosValue = new ipe81g();
					a(qosCode, "QualityOfServiceClassificationCode", true);
					a(qosValue, "../Value", "../..", true);
					qualityOfService.a((Object)new ipe81jh(qosCode.a(), qosValue.a()));
				}
				a("..", true);
			}

			// Both partner kinds present throws 3008; with no KnownInitiatingPartner, the
			// UnknownInitiatingPartner lookup is made as required.
			if (knownPartner = a("KnownInitiatingPartner", false))
			{
				if (a("../UnknownInitiatingPartner", false))
				{
					throw new ipe81dd(3008, "Cannot specify both known and unkwnon partner.");
				}
			}
			else
			{
				a("UnknownInitiatingPartner", true);
			}
			a("PartnerIdentification", true);
			if (knownPartner)
			{
				if (a("domain", false))
				{
					a(partnerDomain, "FreeFormText/", "../..", true);
				}
				else
				{
					// A known partner without a domain element gets DUNS, the same default ac()
					// uses.
					partnerDomain.a("DUNS");
				}

				a(partnerBusinessId, "GlobalBusinessIdentifier", "..", true);
				if (a("locationID", false))
				{
					a(partnerLocationId, "Value/", "../..", true);
				}
			}
			else
			{
				a(partnerUrl, "UniformResourceLocator", true);
			}
			a("..", true);
		}

		public String j()
		{
			return businessActivityId.a();
		}

		public String y()
		{
			return language.a();
		}

		public String z()
		{
			return fromRole.a();
		}

		public String ae()
		{
			return fromService.a();
		}

		public bool d()
		{
			return inReplyTo;
		}

		public String g()
		{
			return replyActionCode.a();
		}

		public String ai()
		{
			return replyMessageStandard.a();
		}

		public String l()
		{
			return replyStandardVersion.a();
		}

		public String f()
		{
			return replyTrackingId.a();
		}

		public String c()
		{
			return toRole.a();
		}

		public String s()
		{
			return toService.a();
		}

		public bool ag()
		{
			return isAction;
		}

		public String m()
		{
			return actionCode.a();
		}

		public String k()
		{
			return messageStandard.a();
		}

		public String u()
		{
			return standardVersion.a();
		}

		public bool ak()
		{
			return isSignal;
		}

		public String ad()
		{
			return signalCode.a();
		}

		public String af()
		{
			return signalVersion.a();
		}

		public int ah()
		{
			return usageCode;
		}

		public String w()
		{
			return payloadBindingId.a();
		}

		public String e()
		{
			return pipCode.a();
		}

		public String i()
		{
			return pipInstanceId.a();
		}

		public String ab()
		{
			return pipVersion.a();
		}

		public nsoftware.core.j2cs.ipe81g a()
		{
			return qualityOfService;
		}

		public bool aa()
		{
			return knownPartner;
		}

		public String x()
		{
			return partnerBusinessId.a();
		}

		public String al()
		{
			return partnerLocationId.a();
		}

		public String h()
		{
			return partnerUrl.a();
		}

		/// <summary>
		/// Returns the field itself; adding to it changes ei() output, and aj() detects the change
		/// against attachmentCount.
		/// </summary>
		public nsoftware.core.j2cs.ipe81g b()
		{
			return attachments;
		}

		public void k(String value)
		{
			a(businessActivityId, value);
		}

		public void a(String value)
		{
			a(language, value);
		}

		public void c(String value)
		{
			a(fromRole, value);
		}

		public void x(String value)
		{
			a(fromService, value);
		}

		public void e(bool value)
		{
			inReplyTo = value;
		}

		public void e(String value)
		{
			a(replyActionCode, value);
		}

		public void v(String value)
		{
			a(replyMessageStandard, value);
		}

		public void l(String value)
		{
			a(replyStandardVersion, value);
		}

		public void m(String value)
		{
			a(replyTrackingId, value);
		}

		public void w(String value)
		{
			a(toRole, value);
		}

		public void i(String value)
		{
			a(toService, value);
		}

		/// <summary>
		/// The overloads of a differ by argument type: a(bool) sets includeProlog, a(int) sets
		/// usageCode and a(String) sets language.
		/// </summary>
		public void a(bool value)
		{
			includeProlog = value;
		}

		/// <summary>
		/// Puts the header in action mode when value is true: b(true) gives isAction true and
		/// isSignal false, and b(false) the reverse.
		/// </summary>
		public void b(bool value)
		{
			isAction = !(isSignal = !value);
		}

		public void aa(String value)
		{
			a(actionCode, value);
		}

		public void p(String value)
		{
			a(messageStandard, value);
		}

		public void r(String value)
		{
			a(standardVersion, value);
		}

		/// <summary>
		/// Signal-mode counterpart of b: c(true) gives isSignal true and isAction false, and
		/// c(false) the reverse.
		/// </summary>
		public void c(bool value)
		{
			isSignal = !(isAction = !value);
		}

		public void j(String value)
		{
			a(signalCode, value);
		}

		public void t(String value)
		{
			a(signalVersion, value);
		}

		public void a(int value)
		{
			usageCode = value;
			// Unlike the string setters, which go through a(field, value), this assigns directly
			// and sets ass itself.
			ass = true;
		}

		public void y(String value)
		{
			a(payloadBindingId, value);
		}

		public void o(String value)
		{
			a(pipCode, value);
		}

		public void ac(String value)
		{
			a(pipInstanceId, value);
		}

		public void s(String value)
		{
			a(pipVersion, value);
		}

		public void d(bool value)
		{
			knownPartner = value;
		}

		public void q(String value)
		{
			a(partnerDomain, value);
		}

		public void z(String value)
		{
			a(partnerBusinessId, value);
		}

		public void ab(String value)
		{
			a(partnerLocationId, value);
		}

		public void n(String value)
		{
			a(partnerUrl, value);
		}
	}
}
