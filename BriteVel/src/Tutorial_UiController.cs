/*
 * An empty MonoBehaviour; its Start and Update methods do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

//BasicTutorial
public class Tutorial_UiController : MonoBehaviour
{

    void Start()
    {


    }

    void Update()
    {
    }
}
