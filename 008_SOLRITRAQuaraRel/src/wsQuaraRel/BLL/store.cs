/*
 * Forwards a store-number lookup to the data-access store class and returns its string unchanged.
 */
using System.Web;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class store
    {
        public store()
        {
        }

        public string GetStore(decimal Store)
        {
            DAL.store l_store = new DAL.store();
            return l_store.GetStore(Store);
        }

    }
}
