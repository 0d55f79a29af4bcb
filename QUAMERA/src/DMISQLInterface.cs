using System;
using System.Data;

namespace QUAMERA
{
    /// <summary>
    /// Requêtes SQL d'une connexion à la base, telles que les appellent les objets de données.
    /// </summary>
    public interface DMISQLInterface
    {
        int Exec(string sql);
        DataTable Select(string sql);
        int SelectInt(string sql);
        Int64 SelectInt64(string sql);
        object SelectValue(string sql);
        string SelectString(string sql);
    }
}
