using System;

namespace nsoftware.core
{
	/// <summary>
	/// The delivery header of an RNIF 2.0 message: secure transport flag, message date and time,
	/// receiver and sender (business id and location) and the message tracking id. ei writes it as
	/// XML and ej reads the same paths back.
	/// </summary>
	internal class ipe81jo : ipe81e9
	{
		bool secureTransport = false;

		ipe81g dateTime = new ipe81g();

		ipe81g receiverDomain = new ipe81g();

		ipe81g receiverId = new ipe81g();

		ipe81g receiverLocation = new ipe81g();

		ipe81g senderDomain = new ipe81g();

		ipe81g senderId = new ipe81g();

		ipe81g senderLocation = new ipe81g();

		ipe81g trackingId = new ipe81g();

		ipe81g language = new ipe81g();

		bool includeProlog = true;

		public ipe81jo(Object owner) : base(owner, "Delivery")
		{
			h();
		}

		/// <summary>
		/// Sets every value to its default; both partner domains start as "DUNS".
		/// </summary>
		protected internal void h()
		{
			try
			{
				secureTransport = false;
				e(ipe81cg.d);
				a(receiverDomain, "DUNS");
				n(ipe81cg.d);
				j(ipe81cg.d);
				a(senderDomain, "DUNS");
				l(ipe81cg.d);
				a(ipe81cg.d);
				m(ipe81cg.d);
			}
			finally
			{
				a1();
			}
		}

		protected internal override string ei()
		{
			ipe81g xml = new ipe81g();
			if (includeProlog)
			{
				xml.e("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n");
				xml.e("<!DOCTYPE DeliveryHeader SYSTEM \"DeliveryHeader_MS_V02_00.dtd\">\r\n");
			}
			a(xml, "DeliveryHeader", 0, true);
			a(xml, "isSecureTransportRequired", 1, true);
			a(xml, "AffirmationIndicator", secureTransport ? "Yes" : "No", 2);
			a(xml, "isSecureTransportRequired", 1);
			a(xml, "messageDateTime", "DateTimeStamp", dateTime, 1);
			a(xml, "messageReceiverIdentification", 1, true);
			WritePartner(xml, receiverDomain, receiverId, receiverLocation);
			a(xml, "messageReceiverIdentification", 1);
			a(xml, "messageSenderIdentification", 1, true);
			WritePartner(xml, senderDomain, senderId, senderLocation);
			a(xml, "messageSenderIdentification", 1);
			a(xml, "messageTrackingID", "InstanceIdentifier", trackingId, 1);
			a(xml, "DeliveryHeader", 0);
			return xml.a();
		}

		/// <summary>
		/// Domain and location are written only when set, as in the service header.
		/// </summary>
		private void WritePartner(ipe81g xml, ipe81g domain, ipe81g id, ipe81g location)
		{
			a(xml, "PartnerIdentification", 2, true);
			if (domain.c() > 0)
			{
				a(xml, "domain", "FreeFormText", language.a(), domain, 3);
			}
			a(xml, "GlobalBusinessIdentifier", id, 3);
			if (location.c() > 0)
			{
				a(xml, "locationID", "Value", location, 3);
			}
			a(xml, "PartnerIdentification", 2);
		}

		protected internal override void ej()
		{
			ipe81g secure = new ipe81g();
			a("/DeliveryHeader", true);
			// The flag is optional; without it no secure transport is asked for.
			secureTransport = false;
			if (a(secure, "isSecureTransportRequired/AffirmationIndicator", "../..", false))
			{
				secureTransport = secure.b("yes");
			}
			a(dateTime, "messageDateTime/DateTimeStamp", "../..", true);
			a("messageReceiverIdentification/PartnerIdentification", true);
			ReadPartner(receiverDomain, receiverId, receiverLocation);
			a("messageSenderIdentification/PartnerIdentification", true);
			ReadPartner(senderDomain, senderId, senderLocation);
			a(trackingId, "messageTrackingID/InstanceIdentifier", "../..", true);
		}

		/// <summary>
		/// Reads one PartnerIdentification (the cursor is on it) and goes back up to DeliveryHeader.
		/// </summary>
		private void ReadPartner(ipe81g domain, ipe81g id, ipe81g location)
		{
			domain.a("DUNS");
			a(domain, "domain/FreeFormText", "../..", false);
			a(id, "GlobalBusinessIdentifier", "..", true);
			location.a("");
			a(location, "locationID/Value", "../..", false);
			al("../..");
		}

		public bool a()
		{
			return secureTransport;
		}

		public string b()
		{
			return trackingId.a();
		}

		public string c()
		{
			return senderId.a();
		}

		public string d()
		{
			return receiverId.a();
		}

		public string e()
		{
			return senderLocation.a();
		}

		public string f()
		{
			return dateTime.a();
		}

		public string g()
		{
			return receiverLocation.a();
		}

		public void a(string value)
		{
			a(senderLocation, value);
		}

		public void b(bool value)
		{
			secureTransport = value;
			ass = true;
		}

		public void e(string value)
		{
			a(dateTime, value);
		}

		public void j(string value)
		{
			a(receiverLocation, value);
		}

		public void k(string value)
		{
			a(language, value);
		}

		public void l(string value)
		{
			a(senderId, value);
		}

		public void m(string value)
		{
			a(trackingId, value);
		}

		public void n(string value)
		{
			a(receiverId, value);
		}

		public void a(bool value)
		{
			includeProlog = value;
		}
	}
}
