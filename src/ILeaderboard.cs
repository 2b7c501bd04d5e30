using System;


/// <summary>
/// Score methods report through callbacks, not return values, and per the method docs the bool
/// callbacks say whether a request was created. starsCollected defaults to 0, so callers that omit
/// it pass zero stars. SaveLevelScore takes two callbacks: onSuccess gets the bool and syncAction
/// gets an int. The limit caps how many entries GetTotalLeaderboard and GetLevelLeaderboard
/// request.
/// </summary>
public interface ILeaderboard {
	/// <summary>
	/// Вызывать один раз при инициализации перед использованием
	/// </summary>
	/// <returns>true - инициализация сработала, false - нет</returns>
	bool IsReady();

	/// <summary>
	/// Saving detail leaderboard information - score for each level of every room.
	/// </summary>
	bool SavingDetailedInformation { get; }

	/// <summary>
	/// Сохранить результат <see cref="score"/> для текущего пользователя в топ на всех языках локализации используемых в игре
	/// </summary>
	/// <param name="score">результат</param>
	/// <param name="callback">callback, в который будет передано, создан ли запрос для выполнения либо нет.</param>
	void SaveTotalScore(int score, Action<bool> callback, int starsCollected = 0);
	/// <summary>
	/// Сохранить результат <see cref="score"/> для текущего пользователя в топ для определенного уровня на всех языках которые можно установить на этом уровне.
	/// </summary>
	/// <param name="level">Номер пролейвленного уровня.</param>
	/// <param name="score">Результат.</param>
	/// <param name="onSuccess">callback, в который будет передано, создан ли запрос для выполнения либо нет.</param>
	void SaveLevelScore(Level level, int score, System.Action<bool> onSuccess, Action<int> syncAction, int starsCollected = 0);

	/// <summary>
	/// Получить результат текущего пользователя и сохранить его в <see cref="callback"/>
	/// </summary>
	/// <param name="callback">on success</param>
	void GetTotalScore(Action<LeaderboardItem> callback);

	/// <summary>
	/// Получить результат текущего пользователя для определенного уровня и сохранить его в <see cref="callback"/>
	/// </summary>
	/// <param name="level">Номер проходимого уровня.</param>
	/// <param name="callback">on success</param>
	void GetLevelScore(Level level, Action<LeaderboardItem> callback);

	/// <summary>
	/// Получить топ <see cref="type">типа</see> с ограничением <see cref="limit">по количеству</see>.
	/// <para>Результат выполнения запроса будет передан в <see cref="callback">callback</see> </para>
	/// </summary>
	void GetTotalLeaderboard(LeaderboardType type, int limit, Action<LeaderboardResult> callback);

	/// <summary>
	/// Получить топ <see cref="type">типа</see> для заданного уровня <see cref="level"/> с ограничением <see cref="limit">по количеству</see>.
	/// <para>Результат выполнения запроса будет передан в <see cref="callback">callback</see> </para>
	/// </summary>
	void GetLevelLeaderboard(Level level, LeaderboardType type, int limit, Action<LeaderboardResult> callback);
}
