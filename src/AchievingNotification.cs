/*
 * Lazily created singleton first-in-first-out queue of pending share events. Achievements add
 * events here as they are reached, and the notification panel takes them in order.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

public class AchievingNotification {
	
	private static AchievingNotification _instance;

	private Queue<BaseShareEventClass> _achievemntsReached = new Queue<BaseShareEventClass>();

	public static AchievingNotification Instance {
		get {
			if (_instance == null) {
				_instance = new AchievingNotification();
			}
			return _instance;
		}
	}

	public void AddAchievementReached(BaseShareEventClass achievementReached) {
		_achievemntsReached.Enqueue(achievementReached);
	}

	public bool IsAchievementReached() {
		return _achievemntsReached.Count > 0;
	}

	/// <summary>
	/// Returns null on an empty queue instead of throwing.
	/// </summary>
	public BaseShareEventClass GetNextAchievementReached() {
		if (_achievemntsReached.Count > 0) return _achievemntsReached.Dequeue();
		else return null;
	}

	/// <summary>
	/// Filters a copied list, so matching events stay in the queue.
	/// </summary>
	public List<BaseShareEventClass> GetAchievementsReached(Predicate<BaseShareEventClass> match) {
		return _achievemntsReached.ToList().FindAll(match);
	}

	public void Clear() {
		_achievemntsReached.Clear();
	}
}
