/*
 * Renders a search block for one code field: a text input for a code, a "..." button that runs
 * caller-supplied script, and a read-only description input beside it. ViewBag values read as
 * dynamic drive all of it: field ids, label text, required and character-type flags, messages,
 * extra classes and a disabled marker. ExecuteAsync writes the markup and then a jQuery handler
 * bound to the code input's id. It calls TieneError to add an error class to either input when
 * ModelState holds errors under that input's id. The injected Html helper produces the validation
 * messages.
 */
namespace AspNetCoreGeneratedDocument
{
    using System.Linq;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    
    
    internal sealed class Views_Shared_BuscarValidaciones : Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public override async System.Threading.Tasks.Task ExecuteAsync()
        {
            // Layout is null, so the block is written as a bare fragment into whichever page
            // includes it, with no surrounding layout.
            Layout = null;
            // The wrapper records both field ids as data attributes, the same values later used as
            // the inputs' id and name.
            WriteLiteral("\r\n<div class=\"clear\"></div>\r\n<div class=\"hg-buscar\" data-campo-codigo=\"");
            Write(ViewBag.CampoCodigo);
            WriteLiteral("\" data-campo-descripcion=\"");
            Write(ViewBag.CampoDescripcion);
            WriteLiteral("\">\r\n    <div class=\"row\">\r\n        <div class=\"col-sm-3 col-xs-10\">\r\n            <div class=\"form-group\">\r\n                <label");
            BeginWriteAttribute("class", " class=\"", 298, "\"", 377, 2);
            WriteAttributeValue("", 306, "FormaEtiqueta", 306, 13, true);
            // The empty prefix joins this value straight onto FormaEtiqueta, so a non-required
            // field gets class FormaEtiquetaOpcional and a required one gets FormaEtiqueta.
            // EsRequerido must hold a bool for the cast to succeed.
            WriteAttributeValue("", 319, (bool)ViewBag.EsRequerido ? string.Empty : "Opcional", 319, 58, false);
            EndWriteAttribute();
            WriteLiteral(">");
            Write(ViewBag.CampoEtiqueta);
            WriteLiteral("</label>\r\n                <input type=\"text\"");
            BeginWriteAttribute("id", " id=\"", 445, "\"", 470, 1);
            WriteAttributeValue("", 450, ViewBag.CampoCodigo, 450, 20, false);
            EndWriteAttribute();
            BeginWriteAttribute("name", "\r\n                       name=\"", 471, "\"", 522, 1);
            WriteAttributeValue("", 502, ViewBag.CampoCodigo, 502, 20, false);
            EndWriteAttribute();
            BeginWriteAttribute("value", "\r\n                       value=\"", 523, "\"", 659, 1);
            // A null code and the code "0" both give an empty box; for example Codigo 15 gives
            // value "15" while Codigo 0 gives "".
            WriteAttributeValue("", 555, ViewBag.Codigo != null && ViewBag.Codigo.ToString() != "0" ? ViewBag.Codigo.ToString() : string.Empty, 555, 104, false);
            EndWriteAttribute();
            BeginWriteAttribute("class", "\r\n                       class=\"", 660, "\"", 796, 3);
            WriteAttributeValue("", 692, "form-control", 692, 12, true);
WriteAttributeValue(" ", 704, ViewBag.AlterClass, 705, 21, false);
// Adds the error class when ModelState has at least one error stored under the code field's id.
WriteAttributeValue(" ", 726, TieneError(ViewBag.CampoCodigo as string) ? "error" : string.Empty, 727, 69, false);
            EndWriteAttribute();
            WriteLiteral("\r\n                       data-rule-required=\"");
            // bool.ToString gives "True" or "False"; lowering it yields the "true" or "false"
            // strings that the data-rule attributes carry.
            Write(((bool)ViewBag.EsRequerido).ToString().ToLower());
            WriteLiteral("\"\r\n                       data-msg-required=\"Campo requerido.\"\r\n                       data-accion=\"");
            Write(ViewBag.NombreAccion);
            WriteLiteral("\"\r\n                       data-rule-onlynumbers=");
            Write(((bool)ViewBag.SoloNumeros).ToString().ToLower());
            WriteLiteral("\r\n                       data-msg-onlynumbers=\"");
            Write(ViewBag.TextoSoloNumeros);
            WriteLiteral("\"\r\n                       data-rule-onlyletters=");
            Write(((bool)ViewBag.SoloLetras).ToString().ToLower());
            WriteLiteral("\r\n                       data-msg-onlyletters=\"");
            Write(ViewBag.TextoSoloLetras);
            WriteLiteral("\"\r\n                ");
            // Whatever Disabled holds is written inside the tag after the data attributes; a null
            // writes nothing and leaves the input enabled.
            Write(ViewBag.Disabled);
            WriteLiteral(" />\r\n                ");
            // Outputs the server-side message stored in ModelState for the code field, if there is
            // one.
            Write(Html.ValidationMessage(ViewBag.CampoCodigo as string));
            WriteLiteral(@"
            </div>
        </div>
        <div class=""col-sm-1 text-center"">
            <div class=""form-group"">
                <label class=""FormaEtiqueta"">&nbsp;</label>
                <div class=""clear""></div>
                <button type=""button""");
            BeginWriteAttribute("class", " class=\"", 1732, "\"", 1784, 4);
            WriteAttributeValue("", 1740, "btn", 1740, 3, true);
            WriteAttributeValue(" ", 1743, "btn-sm", 1744, 7, true);
            WriteAttributeValue(" ", 1750, "btn-default", 1751, 12, true);
WriteAttributeValue(" ", 1762, ViewBag.AlterClass, 1763, 21, false);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 1785, "\"", 1814, 1);
// JsBuscar is placed as the button's onclick script, so what the search does comes entirely from
// the caller.
WriteAttributeValue("", 1795, ViewBag.JsBuscar, 1795, 19, false);
            EndWriteAttribute();
            WriteLiteral(" ");
            Write(ViewBag.Disabled);
            WriteLiteral(">...</button>\r\n            </div>\r\n        </div>\r\n        <div class=\"col-sm-8\">\r\n            <div class=\"form-group\">\r\n                <label class=\"FormaEtiquetaOpcional\">&nbsp;</label>\r\n                <input type=\"text\"");
            BeginWriteAttribute("id", " id=\"", 2059, "\"", 2089, 1);
WriteAttributeValue("", 2064, ViewBag.CampoDescripcion, 2064, 25, false);
            EndWriteAttribute();
            BeginWriteAttribute("name", "\r\n                       name=\"", 2090, "\"", 2146, 1);
WriteAttributeValue("", 2121, ViewBag.CampoDescripcion, 2121, 25, false);
            EndWriteAttribute();
            BeginWriteAttribute("value", "\r\n                       value=\"", 2147, "\"", 2247, 1);
// The description box shows ViewBag.Ciudad as text, or stays empty when it is null.
WriteAttributeValue("", 2179, ViewBag.Ciudad is null ? string.Empty : ViewBag.Ciudad?.ToString(), 2179, 68, false);
            EndWriteAttribute();
            BeginWriteAttribute("class", "\r\n                       class=\"", 2248, "\"", 2389, 3);
            WriteAttributeValue("", 2280, "form-control", 2280, 12, true);
WriteAttributeValue(" ", 2292, ViewBag.AlterClass, 2293, 21, false);
WriteAttributeValue(" ", 2314, TieneError(ViewBag.CampoDescripcion as string) ? "error" : string.Empty, 2315, 74, false);
            EndWriteAttribute();
            WriteLiteral("\r\n                       data-rule-required=\"");
            Write(((bool)ViewBag.EsRequerido).ToString().ToLower());
            // The description is read-only, so its value comes from the initial render or from
            // script rather than typing, yet it carries the same required rule as the code.
            WriteLiteral("\"\r\n                       data-msg-required=\"Campo no valido.\"\r\n                       readonly=\"readonly\"\r\n                ");
            Write(ViewBag.Disabled);
            WriteLiteral(" />\r\n                ");
            Write(Html.ValidationMessage(ViewBag.CampoCodigo as string));
            WriteLiteral("\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n<div class=\" clear\"></div>\r\n\r\n");
            WriteLiteral(@"

<script>
    $(""#");
      // The script follows the markup, so the id selectors find both inputs when it runs. On
      // change, a non-empty code that passes jQuery validation clears the error class and the
      // following error label from the description box.
      Write(ViewBag.CampoCodigo);
            WriteLiteral("\").change(function () {\r\n        let codigo = $(\'#");
                     Write(ViewBag.CampoCodigo);
            WriteLiteral("\');\r\n            let descripcion = $(\'#");
                             Write(ViewBag.CampoDescripcion);
            WriteLiteral(@"');
            if (codigo.val() !== '') {
                if (codigo.valid()) {
                    descripcion.removeClass(""error"").next(""label.error"").remove();
                }
            }
    });
</script>
");
        }
        #pragma warning restore 1998

        /// <summary>
        /// Walks ModelState by position, pairing the i-th key with the i-th value from the Keys and
        /// Values lists. It returns true at the first key equal to Campo whose entry has one or
        /// more errors. An empty ModelState, a null Campo or a matching key with no errors gives
        /// false, and the string match is case-sensitive.
        /// </summary>
        private bool TieneError(string Campo)
        {
            for (int a = 0; a <= ViewData.ModelState.Keys.Count() - 1; a++)
            {
                if (ViewData.ModelState.Keys.ToList()[a].Equals(Campo))
                {
                    if (ViewData.ModelState.Values.ToList()[a].Errors.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Razor sets these properties through RazorInject before rendering; of them only Html is
        /// used here, for the validation messages.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
