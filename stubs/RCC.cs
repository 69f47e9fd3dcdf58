// Stand-in for the vehicle physics package: the members of its car controller, AI car controller and
// audio helper that the game calls. It does not drive; the host moves the cars by their velocity.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float highspeedsteerAngle = 40f;
    /// <summary>
    /// Nitrous, from 0 to 100.
    /// </summary>
    public float NoS;
    /// <summary>
    /// 1 is normal; the double speed power-up sets 2.
    /// </summary>
    public float _boostInput = 1f;
    public bool canControl;
    public bool engineRunning = true;
    public bool lightsOn;

    public void EnableController() { canControl = true; }
    public void DisableController() { canControl = false; }
    public void EnableEngine() { engineRunning = true; }
    public void DisableEngine() { engineRunning = false; }
    public void EnableLights() { lightsOn = true; }
}

public class RCC_AICarController : MonoBehaviour
{
    public int CarHealth = 100;

    /// <summary>
    /// Takes the car out of the fight.
    /// </summary>
    public void KillCar()
    {
        gameObject.SetActive(false);
    }
}

public class RCC_CreateAudioSource : MonoBehaviour
{
    /// <summary>
    /// Adds a child named audioName that holds an AudioSource with the clip; distances and
    /// destroyAfterFinished have no meaning for blank clips.
    /// </summary>
    public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
    {
        GameObject audioObject = new GameObject(audioName);
        audioObject.transform.parent = go.transform;
        audioObject.transform.position = go.transform.position;
        AudioSource source = audioObject.AddComponent<AudioSource>();
        source.clip = audioClip;
        source.volume = volume;
        source.loop = loop;
        if (playNow)
            source.Play();
        return source;
    }
}
