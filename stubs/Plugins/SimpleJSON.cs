// Stand-in for SimpleJSON's JSONNode (plain): parsing hands on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;

        JSONNode(JToken token) { this.token = token; }

        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JToken.Parse(aJSON));
        }
    }
}
