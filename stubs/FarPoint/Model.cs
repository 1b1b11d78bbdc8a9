// Stand-in for the commercial FarPoint Spread grid: the namespaces and the one enum value the
// program names (Model.IncludeHeaders.ColumnHeadersCustomOnly for SaveExcel; CellType only in a using).
namespace FarPoint.Win.Spread.Model
{
    public enum IncludeHeaders
    {
        ColumnHeadersCustomOnly
    }
}

namespace FarPoint.Win.Spread.CellType
{
}
