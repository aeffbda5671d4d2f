/*
 * Plays decorative effects on a timer. After startDelay, it plays the start effect's animation and
 * a sound once; then, at random intervals between minDelay and maxDelay, it plays a randomly
 * chosen child particle system. A true "mg_pgShowUIView" message pauses the effects, and
 * "mg_pgSuccess" or "mg_pgReject" resumes them with the timer at zero.
 */
using UnityEngine;

public class RateUIViewParticleStars : MonoBehaviour {

    public GameObject   startEffectObj;             // yellow lightning on top
    public string       animClipName;               // yellow lightning animation sound
    public GameObject   otherEffectsObj;            // all other particle effects (stars, yellow bits etc.)
    public float        startDelay = 2.5f;          // delay before first effect
    public float        minDelay = 4f;              // min delay between next effects
    public float        maxDelay = 7f;              // max delay between next effects
    
    private bool        _firstRun = true;
    private bool        _noEffect;
    private float       _effectDelay;
    private float       _timer;


    void OnPgShowUIView( bool result ) {
        // Only a true result pauses; false leaves the current state as it is.
        if( result ) _noEffect = true;
    }

    void OnPgSuccessOrReject() {
        _noEffect = false;
        // Restarts the wait but keeps the delay already chosen.
        _timer = 0f;
    }

    void Awake() {
        _effectDelay = startDelay;
        _timer = 0f;
        _noEffect = false;

        // PG show event
        Messenger.AddListener<bool>( "mg_pgShowUIView", OnPgShowUIView );
        Messenger.AddListener( "mg_pgSuccess", OnPgSuccessOrReject );
        Messenger.AddListener( "mg_pgReject", OnPgSuccessOrReject );
    }

	void Update () {
        // While paused, the timer does not advance either.
        if( _noEffect ) return;

        // The timer starts at 0 and grows by deltaTime after this check, so the first effect fires
        // on the first frame where the accumulated time reaches startDelay.
        if( _timer >=  _effectDelay ) {
            // start particle (yellow lightning)
            if( _firstRun ) {
                _firstRun = false;
                if( startEffectObj != null ) {
                    startEffectObj.GetComponent<Animation>().Play();

                    // The clip is loaded from Resources under "Sounds/" plus animClipName and
                    // played in world space, 10 units beyond the main camera's near clip plane on
                    // the z axis.
                    AudioClip clip = Resources.Load("Sounds/" + animClipName) as AudioClip;
                    AudioSource.PlayClipAtPoint( clip, new Vector3(0f, 0f, Camera.main.nearClipPlane + 10f) );
                }

            } 
            // others particles
            else {
                if( otherEffectsObj != null ) {
                    // Integer Random.Range excludes the upper bound, so the index runs from 0 to
                    // childCount - 1.
                    int i = Random.Range(0, otherEffectsObj.transform.childCount);

                    Transform effectObj = otherEffectsObj.transform.GetChild(i);
                    if( effectObj != null ) {
                        ParticleSystem particles = effectObj.GetComponent<ParticleSystem>();
                        if( particles != null ) {
                            particles.Play(true);
                        }
                    }
                }
            }

            // Float Random.Range picks the next delay, which with the defaults falls between 4 and
            // 7 seconds.
            _effectDelay = Random.Range(minDelay, maxDelay);
            _timer = 0f;
        }

        _timer += Time.deltaTime;
	}

    void OnDestroy() {
        if (Messenger.eventTable.ContainsKey("mg_pgShowUIView")) {
            Messenger.RemoveListener<bool>("mg_pgShowUIView", OnPgShowUIView);
        }
        if (Messenger.eventTable.ContainsKey("mg_pgSuccess")) {
            Messenger.RemoveListener("mg_pgSuccess", OnPgSuccessOrReject);
        }
        if (Messenger.eventTable.ContainsKey("mg_pgReject")) {
            Messenger.RemoveListener("mg_pgReject", OnPgSuccessOrReject);
        }
    }
}
