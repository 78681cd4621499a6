/*
 * Shows a number from 0 to 999 with one Image per digit, picking sprites whose names are built
 * from _num_name. After a short start-up wait it redraws _count on each frame. With _left_slide
 * set, it moves itself left by the width of the extra digits, so the number grows leftward from
 * its default position.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UINumSetManager : MonoBehaviour
{
	public bool _left_slide = false;
	public string _num_name = string.Empty;

	string m_NumName = string.Empty;
    Timer m_WaitTimer;
	public Image[] place;
	public int _count = 0;
	float m_ContentSize = 0.0f;
    public List<Sprite> sprite = new List<Sprite>();
    Vector3 m_default_pos = new Vector3();

    public void SetLimit( float limit) {
        // m_WaitTimer is created in Awake, so this works only after Awake has run.
        m_WaitTimer.SetLimit(limit);
    }

    public Vector3 POSITION
    {
        set { m_default_pos = value; }
    }

	// Use this for initialization
	void Awake () {
		m_default_pos = transform.localPosition;
		m_NumName = _num_name + "_{0}";
        m_WaitTimer = new Timer();
        m_WaitTimer.SetLimit(0.1f);
	}

	// Update is called once per frame
	void Update ()
	{
        if (!m_WaitTimer.IsEnd())
        {
            m_WaitTimer.Update(Time.deltaTime);
            return;
        }

		NumUpdate(_count);
	}

	private void NumUpdate(int count)
	{
		_count = count;
		for( int i=0; i<place.Length; i++ )
		{
			place[i].gameObject.SetActive(false);
		}

		if( _count > 999 ) {
			_count = 999;
		}
		if( _count < 0 ) {
			_count = 0;
		}
		if( _count == 0 ) {
			if( place [0] != null ) {
				place [0].gameObject.SetActive(true);
				Set (0, place [0]);
			}
		}else{
			SetPlaceNumber (_count);
		}
	}

	private void SetPlaceNumber(int num)
	{
		// place[0] is the ones digit. Example: with three places, 57 gives place[0]=7, place[1]=5
		// and place[2] hidden, since a digit shows only while n > 0.
		int max = (int)((float)1 * Mathf.Pow(10,place.Length))-1;

		int n = num;

		if( n > max ){
			n = max;
		}

		int mod = n;
		int count = 0;
		for (int i=0; i< place.Length; i++) {
			mod = n % 10;
			if( n > 0 ) {
				place [i].gameObject.SetActive(true);
				Set (mod, place [i]);
				count++;
			}
			n = n/10;
		}

        if(_left_slide)
        {
            m_ContentSize = 0.0f;

		    for( int i= 1; i < place.Length; i++ ) {
			    if( place[i].gameObject.activeInHierarchy ) {
                    m_ContentSize = m_ContentSize + place[i].rectTransform.sizeDelta.x;
			    }
		    }

		    // Example: for 57 with a 20-wide second digit, the number sits 20 left of its default
		    // position.
		    transform.localPosition = m_default_pos - new Vector3( m_ContentSize, 0, 0 );
        }
	}

	void Set(int num, Image image)
	{
        // With _num_name set to num, a 7 looks for a sprite named num_7. A miss leaves the image
        // without a sprite and its layout size unchanged.
        Sprite img = sprite.Find(x => x.name == string.Format(m_NumName, num));

		image.sprite = img;

		if (img != null) {
			LayoutElement item = image.GetComponent<LayoutElement>();
			item.minWidth = img.rect.width;
			item.minHeight = img.rect.height;
		}
	}
}
