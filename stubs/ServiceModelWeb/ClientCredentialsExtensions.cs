// Stand-in for ClientCredentials.UseIdentityConfiguration, which Mono's System.ServiceModel lacks.
// Mono has no identity-model configuration to use, so the value is kept and changes nothing.
using System.Runtime.CompilerServices;
using System.ServiceModel.Description;

// In the global namespace, so that the callers need no using.
public static class ClientCredentialsExtensions
{
	static readonly ConditionalWeakTable<ClientCredentials, object> values = new ConditionalWeakTable<ClientCredentials, object>();

	extension(ClientCredentials credentials)
	{
		public bool UseIdentityConfiguration
		{
			get { return values.TryGetValue(credentials, out object value) && (bool)value; }
			set { values.Remove(credentials); values.Add(credentials, value); }
		}
	}
}
