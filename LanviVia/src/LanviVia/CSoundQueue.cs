using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LanviVia {

/// <summary>
/// Plays sound ids through CAudioManager one at a time in FIFO order; Update must be called every
/// frame to advance.
/// </summary>
class CSoundQueue {
	
	//----------------------------------------------------------
	// constructor & destructor
	//----------------------------------------------------------
    public CSoundQueue ()
    {
		Clear();
    }

	//----------------------------------------------------------
	// public
	//----------------------------------------------------------
	public void AddPlay(string aSoundId) {
		m_queue.Enqueue(aSoundId);
	}
	
	// Add sound to queue if empty, returns true if added
	public bool PlayIfEmpty(string aSoundId) {
		if (m_queue.Count == 0) {
			AddPlay(aSoundId);
			return true;
		}
		return false;
	}
	
	// clears current queue and adds aSoundId
	public void ForcePlay(string aSoundId) {
		Clear();
		AddPlay(aSoundId);
	}
	
	// force to play the sound "aSoundId" if not already playing it
	public void ForcePlayIfNotAlreadyPlaying(string aSoundId) {
		// Compares only with the playing sound; if the id is only waiting, the queue is still
		// cleared and the sound restarts from the front.
		if (m_curPlayingSound != aSoundId) {
			ForcePlay(aSoundId);
		}
	}
	
	/// <summary>
	/// Replaces the queue and stops the current sound, so nothing left over plays after a forced
	/// sound.
	/// </summary>
	public void Clear() {
		m_queue = new Queue<string>();
		if (m_curPlayingSound != null) {
			CAudioManager.Instance.Stop(m_curPlayingSound, false);
			m_curPlayingSound = null;
		}
	}
	
	//----------------------------------------------------------
	// update routine for sound queue
	//----------------------------------------------------------
	public void Update() {
		// Starting a sound and noticing that one has finished happen on separate frames, so there
		// is at least one frame between sounds.
		if (m_curPlayingSound == null) {
			if (m_queue.Count > 0) {
				m_curPlayingSound = m_queue.Dequeue();
				CAudioManager.Instance.Play(m_curPlayingSound);
			}
		} else {
			if (!CAudioManager.Instance.IsPlaying(m_curPlayingSound)) {
				m_curPlayingSound = null;
			}
		}
	}
	
	public int GetNumWaitingSounds() {
		return m_queue.Count;
	}
	
	//----------------------------------------------------------
	// private data
	//----------------------------------------------------------
	private string m_curPlayingSound;
	private Queue<string> m_queue = new Queue<string>();
}; // class CSoundQueue

} // namespace LanviVia;
