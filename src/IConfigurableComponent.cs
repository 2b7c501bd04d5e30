using UnityEngine;


/// <summary>
/// Интерфейс для объектов, которые настраиваются с помощью файла SettingsList.
/// 
/// 
/// </summary>
public interface IConfigurableComponent {
	
	/// <summary>
	/// Загружает параметры из настроек.
	/// </summary>
	/// <param name='sl'>
	/// список настроек
	/// </param>
	void LoadParams(SettingsList sl);
}
