/*
 * Base user control for gadgets; doInit and doShow(group, fiscal year) are no-ops meant for
 * overriding.
 */
using System.Windows.Forms;



namespace mm50simple
{
    public class mmGadgetBase : UserControl
    {
        public virtual void doInit()
        {
          
        }

        public virtual void doShow(mm団体 dn, int mm対象年度)
        {

        }

    }

 
 
}
