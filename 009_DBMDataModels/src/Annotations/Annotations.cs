using System;

namespace DBMDataModels.Annotations
{
    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC editor template.
    /// Use this attribute for custom wrappers similar to
    /// <c>System.ComponentModel.DataAnnotations.UIHintAttribute(System.String)</c>
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {
        public AspMvcEditorTemplateAttribute() { }
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC view.
    /// Use this attribute for custom wrappers similar to 
    /// <c>System.Web.Mvc.Controller.View(System.String)</c>
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
        public AspMvcViewAttribute() { }
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC action. 
    /// Use this attribute for custom wrappers similar to 
    /// <c>System.Web.Mvc.Controller.RedirectToAction(System.String)</c>
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
        public AspMvcActionSelectorAttribute() { }
    }

    /// <summary>
    /// Razor attribute. Indicates that a parameter or a method is a Razor section.
    /// Use this attribute for custom wrappers similar to
    /// <c>System.Web.WebPages.WebPageBase.RenderSection(String)</c>
    /// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    {
        public RazorSectionAttribute() { }
    }
}
