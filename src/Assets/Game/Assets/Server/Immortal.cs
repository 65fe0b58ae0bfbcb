/*
 * Starts logging and networking once and survives scene loads. Each frame it drains all pending
 * input before sending.
 */
using UnityEngine;

public class Immortal : MonoBehaviour
{
    private void Start()
    {
        Log.reset();
        NetworkManager.initConnection();
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
        while (NetworkManager.manageNetworkInputs()) ;
        NetworkManager.tryToSend();
    }
}
