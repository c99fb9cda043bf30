/// <summary>
/// Read access to a string table addressed by row key and column name; lookups return string
/// arrays, and one overload fills caller lists and reports success as bool.
/// </summary>
public interface IResTable
{
    string[] GetColData(string columnName);

    string GetItemData(string key, string columnName);

    string[] GetRowData(string key, params string[] columnName);

    string[] GetRowData(string key);

    bool GetRowData(string key, System.Collections.Generic.List<string> row, System.Collections.Generic.List<string> colNameOfRow);

    bool HasKey(string key);

    string[] GetAllData();
}
