// Stand-in for WebFormsMvp (WebFormsMvp.dll), which no registry serves: only the attribute that binds
// a view to its presenter. DotNetNuke.Web.Mvp.ModuleView in this stand-in creates that presenter.
using System;

namespace WebFormsMvp
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class PresenterBindingAttribute : Attribute
    {
        public PresenterBindingAttribute(Type presenterType)
        {
            PresenterType = presenterType;
        }

        public Type PresenterType { get; private set; }
    }
}
