using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// Asks the IP-location service at url for the player's region; address.adcode holds the
    /// six-digit code (province, city, district) of the last answer.
    /// </summary>
    public class IPLocationUtil : MonoBehaviour
    {
        public string url;
        public Address address = new Address();

        [System.Serializable]
        public class Address
        {
            public int adcode;
        }

        public async void RefreshAddress(UnityAction onDone = null)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                await request.SendWebRequest();
                if (string.IsNullOrEmpty(request.error))
                {
                    address = request.downloadHandler.text.DeserializeObject<Address>();
                    onDone?.Invoke();
                }
                else
                {
                    Debug.Log("IPLocationUtil: " + request.error);
                }
            }
        }
    }
}
