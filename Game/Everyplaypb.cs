/*
 * Forwards each call one-to-one to the static RecordingService, so a scene object can drive
 * recording, metadata, pausing and the face camera; it keeps no state of its own, and EditVideo
 * maps to OpenEditor.
 */
using UnityEngine;

public class Everyplaypb : MonoBehaviour {

	public void StartFaceCam () {
		RecordingService.StartFaceCam();
	}

	public bool IsFaceCamRunning () {
		return RecordingService.faceCamRunning;
	}

	public void StartRecording () {
		RecordingService.StartRecording();
	}

	public void AddMetadata (string key, string value) {
		RecordingService.AddMetadata(key, value);
	}

	public void StopRecording () {
		RecordingService.StopRecording();
	}

	public void StopFaceCam () {
		RecordingService.StopFaceCam();
	}

	public void EditVideo () {
		RecordingService.OpenEditor();
	}

	public void PauseRecording () {
		RecordingService.PauseRecording();
	}

	public void ResumeRecording () {
		RecordingService.ResumeRecording();
	}
}
