/*
 * Passes the stubs, mask and count straight to the model's complex search.
 */
using System.Collections.Generic;

namespace Ixvetra.Bigraph
{
    public static class StubNavigator
    {
        public static List<OrgComplex> Navigate(OrgModel model, List<OrgStub> stubs, string mask, int count)
        {
            return model.FindComplexes(stubs, mask, count);
        }
    }
}
