using System.Windows.Forms;

namespace SpreadGrid
{
    /// <summary>
    /// 공용 스프레드 그리드 컨트롤: FpSpread 하나(winSpread)와 그 시트(winSpread_Sheet1)를 담는다.
    /// 열은 폼 디자이너에서 Tag(데이터 열 이름), Label(머리글), Width로 정의한다.
    /// </summary>
    public class ucSpreadGrid : UserControl
    {
        public FarPoint.Win.Spread.FpSpread winSpread;
        public FarPoint.Win.Spread.SheetView winSpread_Sheet1;

        public ucSpreadGrid()
        {
            winSpread = new FarPoint.Win.Spread.FpSpread();
            winSpread.Dock = DockStyle.Fill;
            winSpread_Sheet1 = winSpread.ActiveSheet;
            Controls.Add(winSpread);
        }
    }
}
