using UnityEngine;

public class OutsideSoundEmitter : MonoBehaviour {

	// Use this for initialization
	void Start () {

        m_player = SoundPlayer.Get();
	}
	
    private SoundPlayer m_player;
	// Update is called once per frame
	void Update ()
    {
        // Asks the shared SoundPlayer every frame to keep its outside sounds playing at this
        // object's position.
        m_player.PlaySoundContinouslyAtSource(m_player.m_outsideSounds, this.transform);
	}
}
