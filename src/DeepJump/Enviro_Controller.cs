using UnityEngine;

namespace DeepJump
{
    /// <summary>
    /// Holds the environment list, the current environment and the saved unlock state; PlayerPrefs
    /// key "Enviros" marks that the first-run defaults were written.
    /// </summary>
    public class Enviro_Controller : MonoBehaviour
    {
        public static Enviro_Controller instance;

        [SerializeField] Enviro[] enviros = new Enviro[0];
        Enviro enviroCurrent;

        public event EnviroDel OnEnviroUpdate;


        void Awake()
        {
            instance = this;

            // First run: every environment ID is stored as 0 and the first one is unlocked and
            // made current.
            if (!PlayerPrefs.HasKey("Enviros"))
            {
                PlayerPrefs.SetInt("Enviros", 1);

                for (int i = 0; i < enviros.Length; i++)
                {
                    PlayerPrefs.SetInt(enviros[i].ID, 0);
                }

                enviroCurrent = enviros[0];
                enviroCurrent.Unlock();

                PlayerPrefs.SetString("Enviros.current", enviroCurrent.ID);
            }
        }

        /// <summary>
        /// A saved ID matching no environment leaves no current one and raises no update event.
        /// </summary>
        public void Load_currentEnviro()
        {
            string currentEnviro = PlayerPrefs.GetString("Enviros.current");

            for (int i = 0; i < enviros.Length; i++)
            {
                if (enviros[i].ID == currentEnviro)
                {
                    enviroCurrent = enviros[i];

                    if (OnEnviroUpdate != null)
                        OnEnviroUpdate(enviroCurrent);

                    return;
                }
            }

            enviroCurrent = null;
        }

        public void Set_currentEnviro(string id)
        {
            for (int i = 0; i < enviros.Length; i++)
            {
                if (enviros[i].ID == id)
                {
                    enviroCurrent = enviros[i];
                    PlayerPrefs.SetString("Enviros.current", enviroCurrent.ID);

                    if (OnEnviroUpdate != null)
                        OnEnviroUpdate(enviroCurrent);

                    break;
                }
            }
        }

        public Enviro Get_currentEnviro()
        {
            return enviroCurrent;
        }

        public Enviro Get_Enviro(string id)
        {
            for (int i = 0; i < enviros.Length; i++)
            {
                if (enviros[i].ID == id) return enviros[i];
            }

            return null;
        }
    }
}
