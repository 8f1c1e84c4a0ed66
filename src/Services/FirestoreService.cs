/*
 * Looks up one transport record in the Firestore collection by matching both its number and its
 * type.
 */
using System.Threading.Tasks;
using KransdarTransport.Models;
using System;
using System.Linq;
using Plugin.CloudFirestore;

namespace KransdarTransport.Services
{
    public static class FirestoreService
    {
        public static async Task<TransportInfoModel> GetTransportByNumber(string number, string type)
        {
            // LimitTo(1) fetches at most one document, and FirstOrDefault maps it to the model or
            // yields null when nothing matches.
            return (await CrossCloudFirestore.Current
                .Instance
                .Collection("KrasnodarTansportInfo")
                .WhereEqualsTo("Number", number)
                .WhereEqualsTo("Type", type)
                .LimitTo(1)
                .GetAsync()).ToObjects<TransportInfoModel>().ToList().FirstOrDefault();
        }
    }
}
