/*
 * Animates a swipe hint that keeps its starting offset from the main camera. Each HandController
 * run waits 0.8 s, shows the hand, pushes it 11 units forward, hides it 0.8 s later and pauses for
 * 0.7 s. After two runs the component removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialSteeringWheel : MonoBehaviour
{

    public GameObject swipeHand;

    Vector3 initialOffset;
    int count;
    Vector3 offset = Vector3.zero;
    bool swipe = true;
    void Start()
    {
        initialOffset = swipeHand.transform.position - Camera.main.transform.position;
    }
    // Update is called once per frame
    void Update()
    {
        // Because swipe is cleared inside the coroutine, only one run goes at a time.
        if (swipe && count < 2)
        {
            StartCoroutine("HandController");
        }
        if (count == 2)
        {
            swipe = false;
            Destroy(this.GetComponent<TutorialSteeringWheel>());  
        }
        // The hand eases toward its target at 9 × deltaTime, so the 11-unit push shows as a slide
        // rather than a jump.
        swipeHand.transform.position = Vector3.Lerp(swipeHand.transform.position, Camera.main.transform.position + initialOffset + offset, 9 * Time.deltaTime);
    }

    IEnumerator HandController()
    {
        swipe = false;
        yield return new WaitForSeconds(0.8f);
        ToggleHand();
        yield return new WaitForSeconds(0.2f);
        offset = Vector3.forward * 11;
        yield return new WaitForSeconds(0.8f);
        ToggleHand();
        offset = Vector3.zero;
        yield return new WaitForSeconds(0.7f);
        swipe = true;
        count++;
    }

    void ToggleHand()
    {
        swipeHand.GetComponent<UnityEngine.UI.Image>().enabled = !swipeHand.GetComponent<UnityEngine.UI.Image>().enabled;
        // The trail takes on the image's new state, so both show and hide together.
        swipeHand.transform.GetChild(0).GetComponent<TrailRenderer>().enabled = swipeHand.GetComponent<UnityEngine.UI.Image>().enabled;
    }
}
