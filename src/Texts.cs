/*
 * Localized string table: each row holds an English and a Russian version, and GetText picks the
 * row from a Places value and the column from language.
 */
using UnityEngine;

public static class Texts
{
    /// <summary>
    /// Rows are found by casting a Places value to int, so their order must match the Places enum.
    /// </summary>
    private static string[,] value = new string[,] {
        { "One player", "Один игрок" },
        { "Two players", "Два игрока" },
        { "New game", "Новая игра" },
        { "Load game", "Загрузить игру" },
        { "Settings", "Настройки" },
        { "Difficulty", "Сложность" },
        { "Color", "Цвет" },
        { "Player 2", "Игрок 2" },
		{ "Player 1", "Игрок 1" },
        { "easy", "легко" },
        { "hard", "сложно" },
        { "medium", "средне" },
        { "10 symbols", "10 символов" },
        { "Delete", "Удалить" },
        { "Yes", "Да" },
        { "No", "Нет" },
		{ "Do you want \nto finish the game?", "Вы хотите \nзакончить игру?" },
		{ "Start a new game?", "Начать новую игру?" },
        { "Enter the name of the game", "Введите название игры" },
        { "Saved", "Сохранено" },
		{ "Stalemate!", "Пат!" },
		{ "You won", "Вы выиграли!" },
		{ "You lose", "Вы проиграли" },
		{ "White won!", "Белые выиграли!" },
		{ "Black won!", "Черные выиграли!" },
        { "No saves found...", "Нет сохранений..." },
		{ "Do you really \nwant to quit?", "Вы точно хотите выйти?" },
		{ "Empty", "Пусто" },
		{ "Enter player 1 name...", "Введите имя 1 игрока..." },
		{ "Enter player 2 name...", "Введите имя 2 игрока..." },
		{ "Enter the name of the game...", "Введите название игры" },
        { "Draw", "Ничья" },
        { "Not saved", "Не сохранено" },
        { "Check", "Шах" },
        { "Mate", "Мат" }
    };

    public static string GetText(Places what)
    {
        return value[(int)what, (int)language];
    }
    /// <summary>
    /// Overwrites one cell of the table; the column comes from casting the lang argument to int.
    /// </summary>
    public static void SetText(Places what, Places lang, string text)
    {
        value[(int)what, (int)lang] = text;
    }

    /// <summary>
    /// Derived from Application.systemLanguage on every read: Russian systems get Language.Russian,
    /// and any other system gets Language.English.
    /// </summary>
    public static Language language
    {
        get
        {
            switch(Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                    return Language.Russian;
                default:
                    return Language.English;
            }
        }
        private set { }
    }
}
