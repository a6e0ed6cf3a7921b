// Stand-in for System.ServiceModel.Web, which Debian's Mono 6.8 ships incomplete (no WebFaultException,
// WebFaultException<T> or WebOperationContext.CreateTextResponse). Only the members RalvoTo.cs uses;
// WebServiceHandler.cs beside it runs the operations.
using System;
using System.IO;
using System.Net;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;

namespace System.ServiceModel.Web
{
	public enum WebMessageBodyStyle { Bare, WrappedRequest }

	public enum WebMessageFormat { Xml, Json }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class WebInvokeAttribute : Attribute
	{
		public string Method { get; set; } = "POST";
		public string UriTemplate { get; set; }
		public WebMessageBodyStyle BodyStyle { get; set; }
		public WebMessageFormat RequestFormat { get; set; }
		public WebMessageFormat ResponseFormat { get; set; }
	}

	public class IncomingWebRequestContext
	{
		public WebHeaderCollection Headers { get; } = new WebHeaderCollection();
	}

	public class OutgoingWebResponseContext
	{
		public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;
		public WebHeaderCollection Headers { get; } = new WebHeaderCollection();
	}

	public class WebOperationContext
	{
		/// <summary>
		/// Set only by WebServiceHandler for one call on its thread, not taken from
		/// OperationContext as in the library.
		/// </summary>
		[ThreadStatic]
		static WebOperationContext current;

		public static WebOperationContext Current { get { return current; } internal set { current = value; } }

		public IncomingWebRequestContext IncomingRequest { get; } = new IncomingWebRequestContext();
		public OutgoingWebResponseContext OutgoingResponse { get; } = new OutgoingWebResponseContext();

		public Message CreateTextResponse(string text, string contentType = "text/plain")
		{
			return new TextMessage(text, contentType);
		}
	}

	// A reply whose body is plain text, sent as it is with its content type.
	public class TextMessage : Message
	{
		readonly MessageHeaders headers = new MessageHeaders(MessageVersion.None);
		readonly MessageProperties properties = new MessageProperties();

		public TextMessage(string text, string contentType) { Text = text; ContentType = contentType; }

		public string Text { get; }
		public string ContentType { get; }
		public override MessageHeaders Headers { get { return headers; } }
		public override MessageProperties Properties { get { return properties; } }
		public override MessageVersion Version { get { return MessageVersion.None; } }

		protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
		{
			writer.WriteString(Text);
		}
	}

	/// <summary>
	/// Derives from Exception, whereas the library's WebFaultException and
	/// WebFaultException&lt;T&gt; derive from FaultException, so code that catches FaultException
	/// does not catch these here.
	/// </summary>
	public class WebFaultException : Exception
	{
		public WebFaultException(HttpStatusCode statusCode) : base(statusCode.ToString()) { StatusCode = statusCode; }

		public HttpStatusCode StatusCode { get; }
	}

	public class WebFaultException<T> : Exception
	{
		public WebFaultException(T detail, HttpStatusCode statusCode) : base(statusCode.ToString()) { Detail = detail; StatusCode = statusCode; }

		public T Detail { get; }
		public HttpStatusCode StatusCode { get; }
	}
}
