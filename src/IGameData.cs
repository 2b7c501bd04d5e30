using UnityEngine;


/// <summary>
/// SynchroWithPrefs copies one way per call, and its flag alone picks prefs-to-object or
/// object-to-prefs.
/// </summary>
public interface IGameData {
	/// <summary>
	/// Синхронизируем себя с данными в префах и
	/// наоборот.
	/// </summary>
	/// <param name='copyFromPrefs'>
	/// Если истина, синхронизация идет из префов, если ложь - из 
	/// объекта в префы.
	/// </param>
	void SynchroWithPrefs(bool copyFromPrefs);
	
	
	/// <summary>
	/// Возвращает объект, готовый к сериализации.
	/// </summary>
	/// <returns>объект, готовый к сериализации</returns>
	object ObjectToSerialize();

}
