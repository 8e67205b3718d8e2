/*
 * Supplies the iOS Facebook component to the compiled loader through a factory.
 */
using UnityEngine;
using static FB;

namespace Facebook {
  public class IOSFacebookLoader : CompiledFacebookLoader {

    protected override IFacebook fb {
      get { return FBComponentFactory.GetComponent<IOSFacebook>(); }
    }
  }
}
