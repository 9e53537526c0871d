/*
 * Lists the three HTTP verbs GET, POST and DELETE for Facebook requests.
 */
namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}
}
