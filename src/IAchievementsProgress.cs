/// <summary>
/// Every method reports success or failure as a bool, so callers should check it before relying on
/// the result. SetStat only takes int values. StoreStats is the call documented to send data to the
/// server. Achievement levels run from 0 to 2, so each name has three levels.
/// </summary>
public interface IAchievementsProgress {
	/// <summary>
	/// Эту функцию обязательно нужно вызвать перед использованием системы достижений.
	/// </summary>
	/// <returns>true если система готова к использованию, false иначе</returns>
	bool IsReady();
	
	/// <summary>
	/// Задает значение параметра
	/// </summary>
	/// <param name="name">имя парамера</param>
	/// <param name="data">значение параметра. Допустимы значения от INT_MIN до INT_MAX</param>
	/// <returns>true - успешное завершение, false - неудачное завершение</returns>
	bool SetStat(string name, int data);

	/// <summary>
	/// Возвращает данные параметра в типе int
	/// NOTE*: использование этого метода для непреобразуемого типа приведет к ошибке.
	/// Используйте оператор if для проверки принадлежности типа
	/// </summary>
	/// <param name="name">имя параметра</param>
	/// <returns>значение параметра</returns>
	int GetStatInt(string name);

	/// <summary>
	/// Отправляет запрос на сервер о сохранении всех данных
	/// </summary>
	/// <returns>true - успешной выполнение, false - неудачное выполнение</returns>
	bool StoreStats();

	/// <summary>
	/// Отправляет запрос на сервер о разблокировке достижения с определенным уровнем
	/// </summary>
	/// <param name="name">имя достижения</param>
	/// <param name="level">уровень достижения(0, 1 или 2)</param>
	/// <returns>true - успешное выполнение, false - неудачное выполнение</returns>
	bool SetAchievementLevel(string name, int level);

	/// <summary>
	/// Проверяет разблокировка достижения
	/// </summary>
	/// <param name="name">имя достижения</param>
	/// <param name="level">уровень достижения(0, 1 или 2)</param>
	/// <returns>true - достигнуто, false - не инициализировано или не достигнуто</returns>
	bool IsLevelAchieved(string name, int level);
}
