/*
 * Debug actions that push game state straight to a result: a free rebuild, satisfaction set to
 * 100, experience set to the level-up requirement, and a cleared free-ticket claim.
 */
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    public class GMPanel : MonoBehaviour
    {
        public void Rebuild()
        {
            GameManager.instance.Bankruptcy_Success();
        }
        public void AddEmotion()
        {
            GameManager.instance.satisfaction = 100;
        }
        public void AddInvestor()
        {
            GameManager.instance.levelUpSystem.data.exp = GameManager.instance.levelUpSystem.levelUpNeedExp;
        }

        public void DeleteGettedData()
        {
            GameManager.instance.jSZ.DeleteGettdDate();
        }
    }
}
