using UnityEngine;

namespace Ice
{
    public class IceGameManager : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (IceCore.Game != null)
            {
                // We update the game only if it is initialized.
                if (IceCore.Game.Initialized) 
                {
                    IceCore.Game.UpdateGame(Time.deltaTime);
                }
            }
        }
    }
}
