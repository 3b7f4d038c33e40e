/*
 * Drives a progress marker on a UI map of points p0 to p10, using the saved PlayerPrefs integer
 * "LandCounter" as the index of the current point. Other code sets the static flags as one-shot
 * requests, and Update runs the matching action and clears the flag. SetMarker places Marker on
 * the current point and activates the child marks of points 1 up to that index. CallMoving does
 * the same, then slides Marker to the next point over one second. Coroutines fade the nine marks
 * out or back in, and DarkenPlayer fades Marker in when a move starts from point 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoveMarker : MonoBehaviour {

    /// <summary>
    /// These are static, so every MoveMarker instance reads them; the first Update to see a flag
    /// handles it and clears it for the rest.
    /// </summary>
    public static bool moveMarker = false;
    public static bool mainDarken;
    public static bool lightenMarker;
    public static bool darkenMarker;
    /// <summary>
    /// Handled only in a frame where LandCounter is 0; otherwise it stays set until such a frame
    /// comes.
    /// </summary>
    public static bool darkenPlayer;

	public GameObject Marker;
	/// <summary>
	/// Path points. Start reads the first child of p1 to p9 only, so each of those needs a child
	/// with an Image. p0 and p10 supply positions only.
	/// </summary>
	public GameObject p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10;
	GameObject m0, m1, m2, m3, m4, m5, m6, m7, m8, m9;
	Image mImage0,mImage1,mImage2,mImage3,mImage4,mImage5,mImage6,mImage7,mImage8,mImage9;

	Vector3 startPos, endPos;
	/// <summary>
	/// Fade rate used as the Lerp factor speed * time, so at 0.5 a full fade takes 2 seconds;
	/// DarkenPlayer doubles it to 1 second.
	/// </summary>
	float speed = 0.5f;

	// Use this for initialization
	void Start () {
	    m1 = p1.transform.GetChild(0).gameObject;
        m2 = p2.transform.GetChild(0).gameObject;
        m3 = p3.transform.GetChild(0).gameObject;
        m4 = p4.transform.GetChild(0).gameObject;
        m5 = p5.transform.GetChild(0).gameObject;
        m6 = p6.transform.GetChild(0).gameObject;
        m7 = p7.transform.GetChild(0).gameObject;
        m8 = p8.transform.GetChild(0).gameObject;
        m9 = p9.transform.GetChild(0).gameObject;

        mImage1 = m1.GetComponent<Image>();
        mImage2 = m2.GetComponent<Image>();
        mImage3 = m3.GetComponent<Image>();
        mImage4 = m4.GetComponent<Image>();
        mImage5 = m5.GetComponent<Image>();
        mImage6 = m6.GetComponent<Image>();
        mImage7 = m7.GetComponent<Image>();
        mImage8 = m8.GetComponent<Image>();
        mImage9 = m9.GetComponent<Image>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Flags are handled in this fixed order within one frame, and each coroutine starts fresh
		// every time its flag is set.
		if(moveMarker){
			CallMoving();
			moveMarker = false;
		}

        if(mainDarken){
            SetMarker();
            mainDarken = false;
        }

        if(lightenMarker){
            StartCoroutine(LightenMarker());
            lightenMarker = false;
        }

        if(darkenMarker){
            StartCoroutine(DarkenMarker());
            darkenMarker = false;
        }



        // Hides Marker at once at point 0 by setting its alpha to 0 while keeping its colour.
        if(PlayerPrefs.GetInt("LandCounter") == 0 && darkenPlayer){
            Image player = Marker.GetComponent<Image>();
            player.color = new Color(player.color.r,player.color.g,player.color.b,0f);
            darkenPlayer = false;
        }
}


    /// <summary>
    /// Fades all nine marks from opaque white to transparent, restarting from white whatever their
    /// current colour. Only mImage1's alpha ends the loop, which works because all nine share one
    /// factor. With speed 0.5, alpha is 1 - 0.5t and reaches 0.05 at t = 1.9 s. If mImage1 is
    /// already nearly transparent, the loop is skipped.
    /// </summary>
    IEnumerator LightenMarker(){
        float time = 0;
        while(mImage1.color.a > 0.05f){
            mImage1.color = Color.Lerp(new Color(1f,1f,1f,1f),new Color(1f,1f,1f,0f),speed * time);
            mImage2.color = Color.Lerp(Color.white,new Color(1f,1f,1f,0f),speed * time);
            mImage3.color = Color.Lerp(Color.white,new Color(1f,1f,1f,0f),speed * time);
            mImage4.color = Color.Lerp(Color.white,new Color(1f,1f,1f,0f),speed * time);
            mImage5.color = Color.Lerp(Color.white,new Color(1f,1f,1f,0f),speed * time);
            mImage6.color = Color.Lerp(Color.white,new Color(1f,1f,1f,0f),speed * time);
            mImage7.color = Color.Lerp(Color.white,new Color(1f,1f,1f,0f),speed * time);
            mImage8.color = Color.Lerp(Color.white,new Color(1f,1f,1f,0f),speed * time);
            mImage9.color = Color.Lerp(Color.white,new Color(1f,1f,1f,0f),speed * time);
            time += Time.deltaTime;
            yield return null;
        }

        // The loop stops at alpha 0.05, so these set full transparency.
        mImage1.color = new Color(1f,1f,1f,0f);
        mImage2.color = new Color(1f,1f,1f,0f);
        mImage3.color = new Color(1f,1f,1f,0f);
        mImage4.color = new Color(1f,1f,1f,0f);
        mImage5.color = new Color(1f,1f,1f,0f);
        mImage6.color = new Color(1f,1f,1f,0f);
        mImage7.color = new Color(1f,1f,1f,0f);
        mImage8.color = new Color(1f,1f,1f,0f);
        mImage9.color = new Color(1f,1f,1f,0f);
        yield return null;
    }


	/// <summary>
	/// Only one branch matches. For a value N, marks 1 to N are activated and Marker is put on pN;
	/// for example, 3 turns on m1 to m3 and places Marker at p3. Marks above N are not switched
	/// off. Values outside 0 to 9 change nothing, and an unsaved key reads as 0.
	/// </summary>
	void SetMarker(){
		
		if(PlayerPrefs.GetInt("LandCounter") == 0){
			startPos = p0.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 1){
			m1.SetActive(true);
			startPos = p1.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 2){
			m1.SetActive(true);
			m2.SetActive(true);
			startPos = p2.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 3){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			startPos = p3.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 4){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			startPos = p4.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 5){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			startPos = p5.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 6){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			m6.SetActive(true);
			startPos = p6.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 7){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			m6.SetActive(true);
			m7.SetActive(true);
			startPos = p7.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 8){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			m6.SetActive(true);
			m7.SetActive(true);
			m8.SetActive(true);
			startPos = p8.transform.position;
		    Marker.transform.position = startPos;
		}
		if(PlayerPrefs.GetInt("LandCounter") == 9){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			m6.SetActive(true);
			m7.SetActive(true);
			m8.SetActive(true);
			m9.SetActive(true);
			startPos = p9.transform.position;
		    Marker.transform.position = startPos;
		}
	}




	/// <summary>
	/// Same set-up as SetMarker, plus endPos as the next point, so a value of 9 moves Marker from
	/// p9 to p10. The mark of the destination point is not activated here.
	/// </summary>
	void CallMoving () {
		if(PlayerPrefs.GetInt("LandCounter") == 0){
			startPos = p0.transform.position;
			endPos = p1.transform.position;
		    Marker.transform.position = startPos;

			StartCoroutine(movingMarker());
		}

		if(PlayerPrefs.GetInt("LandCounter") == 1){
			m1.SetActive(true);
			startPos = p1.transform.position;
			endPos = p2.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());
		}
		if(PlayerPrefs.GetInt("LandCounter") == 2){
			m1.SetActive(true);
			m2.SetActive(true);
			startPos = p2.transform.position;
			endPos = p3.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());
		}
		if(PlayerPrefs.GetInt("LandCounter") == 3){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			startPos = p3.transform.position;
			endPos = p4.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());
		}
		if(PlayerPrefs.GetInt("LandCounter") == 4){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			startPos = p4.transform.position;
			endPos = p5.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());
		}
		if(PlayerPrefs.GetInt("LandCounter") == 5){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			startPos = p5.transform.position;
			endPos = p6.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());
		}
		if(PlayerPrefs.GetInt("LandCounter") == 6){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			m6.SetActive(true);
			startPos = p6.transform.position;
			endPos = p7.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());
		}
		if(PlayerPrefs.GetInt("LandCounter") == 7){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			m6.SetActive(true);
			m7.SetActive(true);
			startPos = p7.transform.position;
			endPos = p8.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());
		}
		if(PlayerPrefs.GetInt("LandCounter") == 8){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			m6.SetActive(true);
			m7.SetActive(true);
			m8.SetActive(true);
			startPos = p8.transform.position;
			endPos = p9.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());
		}
		if(PlayerPrefs.GetInt("LandCounter") == 9){
			m1.SetActive(true);
			m2.SetActive(true);
			m3.SetActive(true);
			m4.SetActive(true);
			m5.SetActive(true);
			m6.SetActive(true);
			m7.SetActive(true);
			m8.SetActive(true);
			m9.SetActive(true);
			startPos = p9.transform.position;
			endPos = p10.transform.position;
		    Marker.transform.position = startPos;
			StartCoroutine(movingMarker());

		}
	}

	/// <summary>
	/// Moves Marker linearly over one second and snaps it to endPos at the end, since the last
	/// frame's fraction is below 1. startPos and endPos are read each frame, so a second CallMoving
	/// during a move redirects the running coroutine as well.
	/// </summary>
	IEnumerator movingMarker () {
        if(PlayerPrefs.GetInt("LandCounter") == 0){
            StartCoroutine(DarkenPlayer());
        }
        

		      float elapsedTime = 0;
        float time = 1;

        while (elapsedTime < time)
        {
            Marker.transform.position = Vector3.Lerp(startPos, endPos, (elapsedTime / time));
            elapsedTime += Time.deltaTime;

            yield return null;
        }
        Marker.transform.position = endPos;
    }


    /// <summary>
    /// Sets Marker's alpha to 0, then raises it with factor speed * time * 2, which at speed 0.5 is
    /// plain time. It reaches 0.95 after about 0.95 s and is then set to 1, keeping Marker's
    /// colour.
    /// </summary>
    IEnumerator DarkenPlayer(){
        Image player = Marker.GetComponent<Image>();
        player.color = new Color(player.color.r,player.color.g,player.color.b,0f);
        float time = 0;
        while(player.color.a < 0.95f){
            player.color = Color.Lerp(new Color(player.color.r,player.color.g,player.color.b,0f),new Color(player.color.r,player.color.g,player.color.b,1f),speed * time * 2);
            time += Time.deltaTime;
            yield return null;
        }
        player.color = new Color(player.color.r,player.color.g,player.color.b,1f);
    } 
    

    // DarkenMarker sorgt dafür, dass die Felder alle im gleichen Farbton von der Marker Bewegung zurück gedunkelt werden
    IEnumerator DarkenMarker(){
        // Calls SetMarker first so the marks are active and Marker sits on the current point, then
        // fades Marker and all nine marks in from transparent. Marker lerps toward white from its
        // own colour each frame, so its colour drifts to white. Only mImage1's alpha ends the
        // loop, at 0.95 after about 1.9 s, and no final assignment follows, so the images keep
        // that last value.
        float time = 0;
        SetMarker();
        Image player = Marker.GetComponent<Image>();
        while(mImage1.color.a < 0.95f){
            player.color = Color.Lerp(new Color(player.color.r,player.color.g,player.color.b,0f),Color.white,speed * time);
            mImage1.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            mImage2.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            mImage3.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            mImage4.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            mImage5.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            mImage6.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            mImage7.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            mImage8.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            mImage9.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,speed * time);
            time += Time.deltaTime;
            yield return null;
        }
        yield return null;
        
    }
}
