/*
 * Favorites cursor: properties set the info areas, limits, flags and output format. Open, Fetch
 * and Close drive the cursor, and Fetch fills a caller-supplied row and returns a bool.
 */
using System;

namespace update.Crm.Core.Contracts
{
    public interface IFavoritesCursor : ICursor, IDisposable
    {
        FavoritesCursorInfoAreaSettings[] InfoAreas { get; set; }
        int MaxRecords { get; set; }
        int Flags { get; set; }
        char DateFormatSign { get; set; }
        OutputEncodingType OutputEncodingType { get; set; }
        void Open();
        bool Fetch(FavoritesCursorResultRow resultRow);
        void Close();
    }
}
