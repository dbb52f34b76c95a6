/*
 * A base fragment inflates the layout id handed to it, and three subclasses fix that id to
 * Inicio1, Inicio2 and Inicio3, giving the parameterless constructors that SliderAdapter's
 * reflection needs.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;

namespace Privetix.Fragments
{
    public class InicioFragment : Fragment
    {
        int layout;

        public InicioFragment(int layout)
        {
            this.layout = layout;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // False keeps the view unattached, because the pager adds the returned view to the
            // container itself.
            return inflater.Inflate(layout, container, false);
        }
    }

    public class Inicio1Fragment : InicioFragment
    {
        public Inicio1Fragment() : base(Resource.Layout.Inicio1) { }
    }

    public class Inicio2Fragment : InicioFragment
    {
        public Inicio2Fragment() : base(Resource.Layout.Inicio2) { }
    }

    public class Inicio3Fragment : InicioFragment
    {
        public Inicio3Fragment() : base(Resource.Layout.Inicio3) { }
    }
}
