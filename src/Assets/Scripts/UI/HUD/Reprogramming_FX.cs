/*
 * Spawns random characters from a fixed symbol set as floating text that rises in a parabola near
 * this object. StartFX resets the count and spawns one at once, then one every charsSpeed seconds,
 * until maxChars have appeared. While paused, spawns are skipped and not counted.
 */
using UnityEngine;

public class Reprogramming_FX : MonoBehaviour
{

    string chars = "@#!·$%&/()=?¿¡0123456789[]{}:;-_+*";

    public float charsSpeed;
    public int maxChars;

    public float maxStartOffset;
    public float maxParabOffset;

    int charsCount;
    bool isPaused;

    public void StartFX()
    {
        charsCount = 0;
        InvokeRepeating("SpawnNextChar", 0, charsSpeed);
    }

    public void StopFX()
    {
        CancelInvoke("SpawnNextChar");
    }

     void SpawnNextChar()
    {
        if (isPaused)
            return;

        int rand = Random.Range(0, chars.Length);
        string strChar = chars.Substring(rand, 1);
        Vector3 pos = transform.position;
        // Each character starts up to maxStartOffset to either side horizontally and gets its own
        // random parabola offset.
        pos.x += Random.Range(-maxStartOffset, maxStartOffset);
        float parabOffset = Random.Range(-maxParabOffset, maxParabOffset);

        FXManager.SpawnTextUPParab(strChar, Color.white, pos, parabOffset);
        charsCount++;
        if (charsCount >= maxChars)
            StopFX();
            
    }


    private void OnPauseGame()
    {
        isPaused = true;
    }

    private void OnResumeGame()
    {
        isPaused = false;
    }



}
