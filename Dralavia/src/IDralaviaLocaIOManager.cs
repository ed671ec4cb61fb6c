using System.Collections.Generic;

/// <summary>
/// Source of localised texts behind CDralaviaLocaManager: texts by id for the current language,
/// and, where the source allows, creating and editing them.
/// </summary>
public interface IDralaviaLocaIOManager
{
	string Language { get; set; }

	string Get(int id);

	string Get(int id, object[] args);

	Dictionary<string, string> GetAll(int id);

	int Create(string comment);

	int Create(string localizedText, string comment);

	int Create(string localizedText, string comment, int lowerIdLimit, int upperIdLimit);

	void Edit(int id, string newText);

	void Edit(int id, string language, string newText);
}
