// Stand-in for four plugins that the scripts name with `using` but whose types they never use.
// An empty namespace declaration is enough for those using directives to compile.

namespace Kakera
{
}

namespace Vexe.Runtime.Types
{
}

namespace Candlelight.UI
{
}

namespace AppAdvisory.DataAccessTier.Collections
{
}
