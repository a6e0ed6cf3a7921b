// Stand-in for the WCF REST host (System.ServiceModel.Web's WebHttpBinding), mapped to *.svc in Web.config.
// It reads the service class from the .svc directive, picks the operation by name or UriTemplate and
// HTTP method, binds the body to the parameters and runs the operation on the ASP.NET request thread.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Compilation;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.ServiceModel.Web
{
	public class WebServiceHandler : IHttpHandler
	{
		public bool IsReusable { get { return true; } }

		public void ProcessRequest(HttpContext context)
		{
			HttpRequest request = context.Request;
			string directive = File.ReadAllText(request.PhysicalPath);
			Type service = BuildManager.GetType(Regex.Match(directive, "Service=\"([^\"]+)\"").Groups[1].Value, true);
			string path = request.PathInfo.Trim('/');

			// UriTemplate matches only as the whole literal path or "*", whereas WCF's UriTemplate
			// also binds {name} segments and query strings to parameters, so a template with
			// variables never matches here.
			MethodInfo operation = service.GetMethods().FirstOrDefault(m => m.GetCustomAttribute<WebInvokeAttribute>() is WebInvokeAttribute a
				&& string.Equals(a.Method, request.HttpMethod, StringComparison.OrdinalIgnoreCase)
				&& (a.UriTemplate == "*" || string.Equals(a.UriTemplate ?? m.Name, path, StringComparison.OrdinalIgnoreCase)));
			if (operation == null)
			{
				Write(context.Response, HttpStatusCode.NotFound, "Endpoint not found.", "text/plain");
				return;
			}
			WebInvokeAttribute invoke = operation.GetCustomAttribute<WebInvokeAttribute>();

			WebOperationContext operationContext = new WebOperationContext();
			operationContext.IncomingRequest.Headers.Add(request.Headers);
			WebOperationContext.Current = operationContext;
			try
			{
				object result = operation.Invoke(Activator.CreateInstance(service), Bind(operation.GetParameters(), invoke, request));
				context.Response.Headers.Add(operationContext.OutgoingResponse.Headers);
				if (result is TextMessage text)
					Write(context.Response, operationContext.OutgoingResponse.StatusCode, text.Text, text.ContentType);
				else if (operation.ReturnType == typeof(void))
					Write(context.Response, operationContext.OutgoingResponse.StatusCode, "", null);
				else
					WriteObject(context.Response, operationContext.OutgoingResponse.StatusCode, result, invoke.ResponseFormat);
			}
			catch (TargetInvocationException e)
			{
				context.Response.Headers.Add(operationContext.OutgoingResponse.Headers);
				Exception fault = e.InnerException;
				Type faultType = fault.GetType();
				// An exception that is neither WebFaultException type goes out as 500 with its own
				// message as plain text, whereas WCF by default hides exception details behind a
				// generic error.
				if (faultType.IsGenericType && faultType.GetGenericTypeDefinition() == typeof(WebFaultException<>))
					WriteObject(context.Response, (HttpStatusCode)faultType.GetProperty("StatusCode").GetValue(fault), faultType.GetProperty("Detail").GetValue(fault), invoke.ResponseFormat);
				else if (fault is WebFaultException webFault)
					Write(context.Response, webFault.StatusCode, "", null);
				else
					Write(context.Response, HttpStatusCode.InternalServerError, fault.Message, "text/plain");
			}
			finally
			{
				WebOperationContext.Current = null;
			}
		}

		// A bare body is the one parameter (XML to an XElement, JSON to a class); a wrapped body, JSON or XML, names each parameter.
		static object[] Bind(ParameterInfo[] parameters, WebInvokeAttribute invoke, HttpRequest request)
		{
			string body = new StreamReader(request.InputStream, request.ContentEncoding).ReadToEnd();
			if (invoke.BodyStyle == WebMessageBodyStyle.Bare && parameters.Length == 1)
				return new[] { parameters[0].ParameterType == typeof(XElement) ? XElement.Parse(body) : JsonConvert.DeserializeObject(body, parameters[0].ParameterType) };

			JObject wrapped = string.IsNullOrWhiteSpace(body) ? new JObject()
				: body.TrimStart().StartsWith("<") ? new JObject(XElement.Parse(body).Elements().Select(e => new JProperty(e.Name.LocalName, e.Value)))
				: JObject.Parse(body);
			return parameters.Select(p => wrapped[p.Name] is JToken value && value.Type != JTokenType.Null ? value.ToObject(p.ParameterType)
				: p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
		}

		static void WriteObject(HttpResponse response, HttpStatusCode status, object value, WebMessageFormat format)
		{
			if (format == WebMessageFormat.Json)
			{
				Write(response, status, JsonConvert.SerializeObject(value), "application/json; charset=utf-8");
				return;
			}
			StringBuilder xml = new StringBuilder();
			using (var writer = System.Xml.XmlWriter.Create(xml, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
				new DataContractSerializer(value.GetType()).WriteObject(writer, value);
			Write(response, status, xml.ToString(), "application/xml; charset=utf-8");
		}

		static void Write(HttpResponse response, HttpStatusCode status, string text, string contentType)
		{
			response.StatusCode = (int)status;
			if (contentType != null)
				response.ContentType = contentType;
			response.Write(text);
		}
	}
}
