/*
 * Moves the player from touch input and handles deaths, pickups, checkpoints, teleports and level
 * completion. When it hits an enemy, every follower is reset, the player is hidden, picked-up
 * items come back, and one second later it respawns at the last checkpoint; _Paused blocks input
 * in the meantime. Reaching the finish with all _CollectAmount items saves progress and goes on to
 * a win, like or rate screen through GameMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour {
    
    public int _CollectAmount;
    public GameObject _Particle, _Splash;
    public float _Speed = 5, _RotateSpeed = 1;
    public List<GameObject> Followers;
    Rigidbody2D rb;

    private List<GameObject> _Collectables = new List<GameObject>();
    private Animator _Rotator;
    private Vector3 _StartPosition = new Vector3();
    private Vector3 _TouchVector = new Vector3(), _TouchDirectionFinal = new Vector3();
    private int _Collected;
    private float _Horizontal, _Vertical;
    private int _SelectedControl;
    private bool _Paused;

    float X;
    float Y;


    void Awake ()
    {
        rb = GetComponent<Rigidbody2D>();
        // Replaces any speed set in the Inspector, so move-toward-touch runs at 3.
        _Speed = 3;
        Time.timeScale = 1;
        if (GameObject.Find("RotatorGiveSpeed") != null)
        {
            _Rotator = GameObject.Find("RotatorGiveSpeed").GetComponent<Animator>();
            _Rotator.speed = _RotateSpeed;
        }

        _StartPosition = transform.position;

        // Control 0 drags the player by finger motion; any other value moves it toward the touched
        // point.
        if (PlayerPrefs.HasKey("Control"))
            _SelectedControl = PlayerPrefs.GetInt("Control");
        else
            _SelectedControl = 0;
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            Purchaser.Instance.BuySkip();
        }

        if (_Paused)
            return;
        
        if (_SelectedControl == 0)
        {
            if (Input.touchCount > 0)
            {
                Vector2 deltaPosition = Input.GetTouch(0).deltaPosition;

                // Each axis of the finger's frame delta is clamped to ±4 and then scaled. A delta
                // of (10, -2) at deltaTime 0.016 moves by (4, -2) * 1.2 * 0.016 = (0.0768,
                // -0.0384).
                transform.position = new Vector3(transform.position.x + (Mathf.Clamp(deltaPosition.x, -4f, 4f)) *1.2f* Time.deltaTime, transform.position.y + (Mathf.Clamp(deltaPosition.y, -4f, 4f)) * 1.2f * Time.deltaTime, transform.position.z);
            }
        } else
        {
            if (Input.touchCount > 0 )
            {
                _TouchVector = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
                _TouchVector = Camera.main.ScreenToWorldPoint(_TouchVector);
                _TouchDirectionFinal = _TouchVector - transform.position;
                // Clamping each axis to ±1 limits speed, and a close touch moves the player more
                // slowly: a touch 0.5 units to the right gives 0.5 * 3 * 0.016 = 0.024. Translate
                // works in local space by default.
                _TouchDirectionFinal = new Vector3(Mathf.Clamp(_TouchDirectionFinal.x, -1, 1), Mathf.Clamp(_TouchDirectionFinal.y, -1, 1),0);
                transform.Translate(_TouchDirectionFinal * _Speed * Time.deltaTime);
            }
        }
    }

	void OnCollisionEnter2D (Collision2D other) {
        if (other.transform.tag == "Enemy"){
			foreach (GameObject follower in Followers)
			{
				follower.GetComponent<Follower>().ResetPos();
			}
            GameOver();
        }
        else if (other.transform.tag == "Pick"){
            PickUp(other.gameObject);
        }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "Finish"){
            // The finish does nothing until _Collected equals _CollectAmount; an enemy hit sets
            // the count back to zero.
            if (_Collected == _CollectAmount)
                Finished();
            else
                return;
        }
        else if (other.transform.tag == "Save")
        {
            // The two-argument constructor sets z to 0 for the new respawn point.
            _StartPosition = new Vector3(other.transform.position.x, other.transform.position.y);
        }
        else if (other.transform.tag == "Teleport")
        {
            // Lands on the teleporter's first child and keeps the player's own z.
            transform.position = new Vector3(other.transform.GetChild(0).position.x, other.transform.GetChild(0).position.y, transform.position.z);
        }
    }

    public void Finished()
    {
        PlayerPrefs.SetInt((SceneManager.GetActiveScene().buildIndex - 1).ToString(), 1);
        _Paused = true;
        // Build index 36 shows the like prompt unless a Rated key exists. Index 4 sends players
        // who have not rated to build index 1 instead of the win panel.
        if (SceneManager.GetActiveScene().buildIndex == 36 &&  !PlayerPrefs.HasKey("Rated"))
        {
            GameMenu.instance.LikeActive();
        }else if (SceneManager.GetActiveScene().buildIndex == 4){
            if (PlayerPrefs.GetInt("rated") != 1)
            {
                SceneManager.LoadScene(1);
            }
            else
            {
                GameMenu.instance._Win.SetActive(true);
            }
        }
        else
            GameMenu.instance._Win.SetActive(true);

        // Runs after every branch.
        GameMenu.instance.Sound(PlaySounds.Win);
        GameMenu.instance._Joystick.SetActive(false);
        GameMenu.instance._PauseButton.SetActive(false);
    }

    void GameOver()
    {
        rb.velocity = Vector2.zero;
        AdsController.instance.GameOver();
        GameMenu.instance.SetDeaths();
        GameMenu.instance.Sound(PlaySounds.Lose);
        _Paused = true;
        _Particle.SetActive(true);
        _Splash.SetActive(true);
        gameObject.GetComponent<SpriteRenderer>().enabled = false;
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        // Invoke calls AfterGameOver by name one second later, so the string must match that
        // method's name.
        Invoke("AfterGameOver", 1);
        // Bringing back the taken items and zeroing the count means each attempt has to collect
        // all of them again.
        if(_Collectables.Count != 0)
        {
            foreach (GameObject Item in _Collectables)
            {
                Item.SetActive(true);
            }
            _Collectables.Clear();
            _Collected = 0;
        }
    }

    void AfterGameOver()
    {
        _Paused = false;
        _Particle.SetActive(false);
        gameObject.GetComponent<SpriteRenderer>().enabled = true;
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
        transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        _Splash.SetActive(false);
        // Respawns at the start or at the last Save trigger.
        transform.position = _StartPosition;
    }

    void PickUp(GameObject other)
    {
        GameMenu.instance.Sound(PlaySounds.PickUp);
        _Collectables.Add(other);
        other.SetActive(false);
        _Collected = _Collected + 1;
    }
}
