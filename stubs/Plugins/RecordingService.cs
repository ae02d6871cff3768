// Stand-in for the gameplay-recording service behind Everyplaypb: keeps face-cam, recording, pause
// and metadata state and logs each call. Nothing is recorded.
using System.Collections.Generic;
using UnityEngine;

public static class RecordingService {
	public static bool faceCamRunning, recording, paused, editorOpened;
	public static readonly Dictionary<string, string> metadata = new Dictionary<string, string>();

	static void Log(string call) { Debug.Log("Recording: " + call); }

	public static void StartFaceCam() { Log("face cam started"); faceCamRunning = true; }
	public static void StopFaceCam() { Log("face cam stopped"); faceCamRunning = false; }
	public static void StartRecording() { Log("started"); recording = true; paused = false; }
	public static void StopRecording() { Log("stopped"); recording = false; }
	public static void PauseRecording() { Log("paused"); paused = true; }
	public static void ResumeRecording() { Log("resumed"); paused = false; }
	public static void AddMetadata(string key, string value) { Log("metadata " + key + "=" + value); metadata[key] = value; }
	public static void OpenEditor() { Log("editor opened"); editorOpened = true; }

	public static void Reset() {
		faceCamRunning = recording = paused = editorOpened = false;
		metadata.Clear();
	}
}
