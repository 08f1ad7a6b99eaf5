/*
 * Supplies the iOS Facebook implementation by fetching an IOSFacebook component from
 * FBComponentFactory.
 */
using UnityEngine;
//using FB;

namespace Facebook
{
    public class IOSFacebookLoader : CompiledFacebookLoader
    {
        protected override IFacebook fb { 
            get { return FBComponentFactory.GetComponent<IOSFacebook>(); } 
        }
    }
}
