// Stand-in for Plugin.CloudFirestore (Firestore can't be reached here): collections are read from
// the JSON file firestore.json beside the program ({"collection": [document, ...]}); queries
// filter by field equality and a limit.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Plugin.CloudFirestore
{
    public static class CrossCloudFirestore
    {
        public static CloudFirestore Current { get; } = new();
    }

    public class CloudFirestore
    {
        public FirebaseFirestore Instance { get; } = new();
    }

    public class FirebaseFirestore
    {
        /// <summary>
        /// The JSON file that holds the documents.
        /// </summary>
        public static string DataFile { get; set; } = Path.Combine(AppContext.BaseDirectory, "firestore.json");

        public IQuery Collection(string collectionPath)
        {
            var root = JObject.Parse(File.ReadAllText(DataFile));
            var documents = (root[collectionPath] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>();
            return new Query(documents);
        }
    }

    public interface IQuery
    {
        IQuery WhereEqualsTo(string field, object value);

        IQuery LimitTo(long limit);

        Task<IQuerySnapshot> GetAsync();
    }

    public interface IQuerySnapshot
    {
        IEnumerable<T> ToObjects<T>();
    }

    class Query : IQuery, IQuerySnapshot
    {
        readonly IEnumerable<JObject> documents;

        public Query(IEnumerable<JObject> documents)
        {
            this.documents = documents;
        }

        public IQuery WhereEqualsTo(string field, object value)
        {
            var expected = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            return new Query(documents.Where(d => d.TryGetValue(field, out var token) && JToken.DeepEquals(token, expected)));
        }

        public IQuery LimitTo(long limit)
        {
            return new Query(documents.Take((int)limit));
        }

        public Task<IQuerySnapshot> GetAsync()
        {
            return Task.FromResult<IQuerySnapshot>(new Query(documents.ToList()));
        }

        public IEnumerable<T> ToObjects<T>()
        {
            return documents.Select(d => d.ToObject<T>());
        }
    }
}
