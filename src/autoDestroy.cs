using UnityEngine;
using System.Collections;

public class autoDestroy : MonoBehaviour
{

    // how long should the object stay before destroying

    public float destroyTime;



    // Use this for initialization

    void Start()
    {

        StartCoroutine("waitDestroy");

    }



    // Update is called once per frame

    void Update()
    {

    }



    IEnumerator waitDestroy()
    {

        yield return new WaitForSeconds(destroyTime);

        Destroy(gameObject);

    }

}
