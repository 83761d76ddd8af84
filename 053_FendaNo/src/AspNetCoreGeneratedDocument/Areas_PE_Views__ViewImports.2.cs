#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::Microsoft.AspNetCore.Mvc.ModelBinding;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Filters;
    using global::Microsoft.AspNetCore.Mvc.Localization;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.TagHelpers;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using FendaNo.Modelo.PE;
    using FendaNo.Web.Helpers;
    using FendaNo.Modelo.HU;
    using FendaNo.Web.Helpers;
    using FendaNo.Modelo.BO;
    using FendaNo.Comun.Enums;
    using FendaNo.Modelo.BD;
    using FendaNo.Modelo.PE;
    #nullable restore
    #line (1,2)-(6,6) 17 "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Modelo.PE;
using FendaNo.Web.Helpers;
using FendaNo.Modelo.HU;
using FendaNo.Web.Helpers;
using FendaNo.Modelo.BO;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.BD;
using FendaNo.Modelo.PE;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (1,2)-(2,85) 50 "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Modelo.PE;
using FendaNo.Web.Helpers;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (1,2)-(8,57) 73 "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Modelo.PE;
using FendaNo.Web.Helpers;
using FendaNo.Modelo.HU;
using FendaNo.Web.Helpers;
using FendaNo.Modelo.BO;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.BD;
using FendaNo.Modelo.PE;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (1,2)-(9,57) 80 "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Modelo.PE;
using FendaNo.Web.Helpers;
using FendaNo.Modelo.HU;
using FendaNo.Web.Helpers;
using FendaNo.Modelo.BO;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.BD;
using FendaNo.Modelo.PE;

#line default
#line hidden
    #nullable disable
#pragma warning restore 1591
}
