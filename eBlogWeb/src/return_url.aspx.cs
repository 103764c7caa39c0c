/*
 * Declares a form and eight labels for a page; the class has no methods, so nothing here fills or
 * reads them.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class return_url
{
    protected HtmlForm form1;
    protected Label lbTrade_no;
    protected Label lbOut_trade_no;
    protected Label lbTotal_fee;
    protected Label lbSubject;
    protected Label lbBody;
    protected Label lbBuyer_email;
    protected Label lbTrade_status;
    protected Label lbVerify;
}
