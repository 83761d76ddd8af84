/*
 * Extension methods on the MVC HtmlHelper that render pagination markup. Paginacion lists a window
 * of numbered links whose URLs come from the caller's pageUrl delegate, and it can add previous
 * and next items made by getRow. PaginacionTexto writes a summary of the rows in view. Paginas
 * builds a nav list whose links keep href="#" and carry the target page in data-pagina. Each
 * method fills its own StringBuilder and wraps the result in MvcHtmlString, so the view writes it
 * without HTML-encoding.
 */
using EVROLIN.HG.Web.Controllers;
using System;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using static System.Net.Mime.MediaTypeNames;

namespace EVROLIN.HG.Web.HtmlHelper

{
    public static class HGHtmlHelpers
    {
        /// <summary>
        /// Each numbered item is an li with data-page and an anchor to pageUrl(i), and the current
        /// page's li gets class "active". With totalPage 1 or 0, no numbered items are written.
        /// </summary>
        public static MvcHtmlString Paginacion(this System.Web.Mvc.HtmlHelper html, int currentPage, int totalPage, int maxpages, Func<int, string> pageUrl, bool showrows = false)
        {
            StringBuilder result = new StringBuilder();
            result.Append("<ul class=\"pags\">");
            int startPage = 1;
            int endPage = totalPage;
            // Windowing applies only when the pages exceed maxpages. Example with 20 pages and
            // maxpages 5 (middle 2): page 10 gives 8..12. Page 1 gives 1..4, because 3 is below
            // maxpages and the end gets one more. Page 20 gives 18..20, and the last step widens
            // it once to 17..20.
            if (totalPage > maxpages)
            {
                int middle = maxpages / 2;
                if ((currentPage - middle) > 0)
                    startPage = currentPage - middle;
                else
                    startPage = 1;
                if ((currentPage + middle) < totalPage)
                    endPage = (currentPage + middle) < maxpages ? (currentPage + middle) + 1 : (currentPage + middle);
                else
                    endPage = totalPage;
                //si el indicador está al final de las páginas
                if (endPage == totalPage && ((endPage - startPage) + 1) < maxpages && startPage > 1) startPage--;
            }
            // The previous and next items point at currentPage - 1 and currentPage + 1, held
            // within 1..totalPage. They appear only when showrows is set and there is more than
            // one page.
            if (showrows && totalPage > 1) result.AppendLine(getRow((currentPage - 1) <= 0 ? 1 : currentPage - 1, true, pageUrl));
            for (int i = startPage; i <= endPage; i++)
            {
                TagBuilder tag = new TagBuilder("a"); // Construct an anchor tag
                if (totalPage != 1)
                {
                    tag.MergeAttribute("id", i.ToString());
                    tag.MergeAttribute("href", pageUrl(i));
                    tag.InnerHtml = i.ToString();
                    tag.AddCssClass("link-page");
                    result.AppendLine("<li data-page=\"" + i.ToString() + "\"" + (i == currentPage ? " class=\"active\"" : string.Empty) + ">" + tag.ToString() + "</li>");
                }
            }
            if (showrows && totalPage > 1) result.AppendLine(getRow((currentPage + 1) > totalPage ? totalPage : (currentPage + 1), false, pageUrl));
            result.AppendLine("</ul>");
            return MvcHtmlString.Create(result.ToString());
        }
        /// <summary>
        /// Returns an empty string unless totalrows exceeds rows. Example: currentPage 3, rows 10,
        /// totalrows 45 and totalpages 5 give "Viendo 21 a 30 de 45 (5 páginas)".
        /// </summary>
        public static MvcHtmlString PaginacionTexto(this System.Web.Mvc.HtmlHelper html, int currentPage, int rows, int totalrows, int totalpages)
        {
            string row = string.Empty;
            if (totalrows > rows)
                row = "Viendo " + (((currentPage * rows) - rows) + 1).ToString() +
                " a " + (currentPage * rows).ToString() +
                " de " + totalrows.ToString() + " (" + totalpages.ToString() + " páginas)";

            return MvcHtmlString.Create(row);
        }
        /// <summary>
        /// The anchor carries only the href, with no text.
        /// </summary>
        private static string getRow(int page, bool rowleft, Func<int, string> pageUrl)
        {
            TagBuilder tag = new TagBuilder("a"); // Construct an anchor tag
            tag.MergeAttribute("href", pageUrl(page));
            return "<li data-page=\"" + page.ToString() + "\">" + tag.ToString() + "</li>";
        }
        /// <summary>
        /// Genera paginación para una consulta y agrega evento a la página de acuerdo al evento implementado.
        /// </summary>
        /// <param name="CantidadPaginas">Cantidad de páginas que contendrás la cosulta</param>
        /// <param name="Pagina">Página actual de la consulta</param>
        /// <param name="PaginasMostrar">Cantidad de páginas a mostrar en el paginador</param>
        /// <param name="IdFormulario">(OPCIONAL) Indica el ID del formulario que contendrá el evento de navegación del paginador</param>
        /// <returns>MvcHTMLString con código de paginación</returns>
        public static MvcHtmlString Paginas(this System.Web.Mvc.HtmlHelper html, int CantidadPaginas, int Pagina, int PaginasMostrar, string IdFormulario = null)
        {
            StringBuilder HTMLPaginacion = new StringBuilder();

            // One page or none yields an empty string.
            if (CantidadPaginas > 1)
            {
                HTMLPaginacion.AppendLine("<nav class =\"paginacion-pagina\">");
                HTMLPaginacion.AppendLine("\t<ul class=\"pagination\">");

                // Integer division already truncates PaginasMostrar / 2. The start is Pagina minus
                // that half, floored at 1, so Pagina 8 with 10 shown starts at 3.
                int InicioPaginacion = Pagina > Convert.ToInt32(decimal.Truncate(PaginasMostrar / 2)) ? Pagina - Convert.ToInt32(decimal.Truncate(PaginasMostrar / 2)) : 1;
                int FinPaginacion;

                // When every page fits, the whole range is shown. Otherwise the end is at least
                // page PaginasMostrar + 1. For example, 30 pages with 10 shown: Pagina 3 ends at 11 and Pagina 8
                // ends at 13.
                if (PaginasMostrar >= CantidadPaginas)
                {
                    FinPaginacion = CantidadPaginas;
                    // Resetting PaginasMostrar to the page count skips the clamp below, but the
                    // start is kept. So 5 pages, 6 shown and Pagina 5 list pages 2..5 plus an
                    // "Inicio" item.
                    PaginasMostrar = FinPaginacion;
                }
                else
                    FinPaginacion = Pagina + Convert.ToInt32(decimal.Truncate(decimal.Divide(PaginasMostrar, 2)) + 1) < PaginasMostrar + 1 ? PaginasMostrar + 1 : Pagina + Convert.ToInt32(decimal.Truncate(decimal.Divide(PaginasMostrar, 2)));

                int Fin = FinPaginacion;
                // An end past the last page is pulled back to it, and the start moves so that
                // PaginasMostrar + 1 numbers remain. Example: 30 pages, 10 shown, Pagina 28 turns
                // 23..33 into 20..30.
                if (Fin > CantidadPaginas && PaginasMostrar < CantidadPaginas)
                {
                    Fin = CantidadPaginas;
                    InicioPaginacion = Fin - PaginasMostrar;
                }

                // An "Inicio" item for page 1 comes before the first number when the window starts
                // after 1. A "Fin" item for CantidadPaginas follows the last number unless Pagina
                // is already the last page.
                for (int i = InicioPaginacion; i <= Fin; i++)
                {
                    //Primera página
                    if (i == InicioPaginacion && InicioPaginacion > 1)
                    {
                        HTMLPaginacion.AppendLine("\t\t<li class=\"page-item\">");
                        HTMLPaginacion.AppendLine("\t\t\t<a href=\"#\" class=\"btn-link page-link" + (Pagina == i ? " active" : string.Empty) + " \" data-pagina=\"1\">");
                        HTMLPaginacion.AppendLine("\t\t\t\t<span aria-hidden=\"true\">Inicio</span>");
                        HTMLPaginacion.AppendLine("\t\t\t</a>");
                        HTMLPaginacion.AppendLine("\t\t</li>");
                    }

                    HTMLPaginacion.AppendLine("\t\t<li class=\"page-item " + (Pagina == i ? " active" : string.Empty) + "\">");
                    HTMLPaginacion.AppendLine("\t\t\t<a href=\"#\" class=\"page-link" + (Pagina == i ? " active" : string.Empty) + " \" data-pagina=" + i.ToString() + ">" + i.ToString() + "</a>");
                    HTMLPaginacion.AppendLine("\t\t</li>");

                    //Última página
                    if (i == Fin && CantidadPaginas != Pagina)
                    {
                        HTMLPaginacion.AppendLine("\t\t<li class=\"page-item " + (Pagina == i ? " active" : string.Empty) + "\">");
                        // Only the "Fin" link carries data-formulario, and a null IdFormulario is
                        // written as an empty value.
                        HTMLPaginacion.AppendLine("\t\t\t<a href=\"#\" class=\"page-link\" data-pagina=\"" + CantidadPaginas.ToString() + "\" data-formulario=\"" + IdFormulario + "\">");
                        HTMLPaginacion.AppendLine("\t\t\t\t<span aria-hidden=\"true\">Fin</span>");
                        HTMLPaginacion.AppendLine("\t\t\t</a>");
                        HTMLPaginacion.AppendLine("\t\t</li>");
                    }
                }

                HTMLPaginacion.AppendLine("\t</ul>");
                HTMLPaginacion.AppendLine("</nav>");
            }

            return MvcHtmlString.Create(HTMLPaginacion.ToString());
        }
    }
}
