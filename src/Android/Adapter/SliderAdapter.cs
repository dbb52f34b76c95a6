/*
 * Feeds a pager an endless run of pages: Count is int.MaxValue and each position wraps round the
 * page names by modulo, so with three names position 4 builds, by reflection in
 * Privetix.Fragments, the fragment named at index 1.
 */
using System;
using Android.Support.V4.App;

namespace Privetix.Adapter
{
    public class SliderAdapter : FragmentStatePagerAdapter
    {
        string[] pages;

        public SliderAdapter(FragmentManager fm, string[] pages) : base(fm)
        {
            this.pages = pages;
        }

        public override int Count => int.MaxValue;

        public override Fragment GetItem(int position)
        {
            return (Fragment)Activator.CreateInstance(Type.GetType("Privetix.Fragments." + pages[position % pages.Length]));
        }
    }
}
