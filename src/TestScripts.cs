using UnityEngine;

public class TestScripts : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        print("gg" + 7);
        // String concatenation runs left to right, so this prints "hh61", not "hh7".
        print("hh" + 6 + 1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
