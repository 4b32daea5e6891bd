/*
 * Caps the frame rate at 60 on Awake. It can also run a frame-rate test as a coroutine that
 * records frames per second once per measureInterval until testTime runs out. RunFrameRateTest
 * starts that coroutine only while _testIsRunning is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QualitySettingsManager : MonoBehaviour {

    // ==== Default settings - General ====

    public int fpsThreshold = 60;
    public int thresholdDelta = 5;

    // ==== Settings for framerate testing ====
    public float testTime = 60; //in seconds
    public float measureInterval = 0.5f; //in seconds
    // ========================================

    private bool _testIsRunning = false;

    void Awake() {
        Application.targetFrameRate = 60;

        // With a zero or negative interval, every frame would close a sample, so the interval
        // falls back to half a second.
        if (measureInterval <= 0) {
            measureInterval = 0.5f;
        }
    }

	void Start () {
	}

    public void RunFrameRateTest() {

        if (!_testIsRunning) {
            StartCoroutine( TestFrameRate());
        }
        else {
            Debug.LogError("ERROR! Framerate test already running!");
        }
    } //RunFrameRateTest

    void ChangeQualitySettingsForAppleDevices() {
    } //ChangeQualitySettingsForAppleDevices

    IEnumerator TestFrameRate() {

        int frames = 0;
        float accumulatedTime = 0.0f;
        float previousMeasureTime = 0.0f;
        List<int> fpsRecords = new List<int>();
        
        while (testTime > 0.0f) {

            frames++;
            accumulatedTime += Time.realtimeSinceStartup - previousMeasureTime;
            previousMeasureTime = Time.realtimeSinceStartup;

            if (accumulatedTime >= measureInterval) {
                // Each sample divides the frame count by the elapsed real time, so 30 frames in
                // 0.5 s records 60.
                int fps = (int)(((float) frames) / accumulatedTime);
                fpsRecords.Add(fps);
                accumulatedTime = 0.0f;
                frames = 0;
            }

            testTime -= Time.deltaTime;
            // Yielding until the end of the frame makes each pass of the loop cover exactly one
            // rendered frame.
            yield return new WaitForEndOfFrame();
        }
    } //TestFrameRate
}
