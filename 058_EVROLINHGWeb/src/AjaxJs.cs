/*
 * Builds jQuery script text for a page that fills a field from a server lookup whenever another
 * field changes. Encabezado opens a script block that loads jQuery and starts a document-ready
 * function, and Pie closes both. Descripcion and Lista return change handlers that belong between
 * the two, so the output must be joined in that order or the braces and tags will not balance.
 * Each handler posts a search code and the field's current value to a web service method. It then
 * writes the XML reply into a text box or a drop-down list, and shows any failure in an error
 * element.
 */
namespace EVROLIN.HG.Web
{
    public class AjaxJs
    {
        public AjaxJs()
        {
        }

        public static string Encabezado()
        {
            string Codigo = "<script type=\"text/javascript\" src=\"script/jquery.min.js\"></script>\r\n<script language=\"JavaScript\">\r\n" +
                    "$(document).ready(function() {\r\n";

            return Codigo;
        }
        public static string Pie()
        {
            string Codigo = "});\r\n</script>\r\n";
            return Codigo;
        }


        //////////////////////////////
        //ASIGNA LA DESCRIPCIÓN DE UN CAMPO
        //////////////////////////////
        public static string Descripcion(string CodBusqueda, string ObjCodigo, string ObjDescripcion, string ObjError)
        {

            // The doubled braces in the format string produce one literal brace. The data string
            // joins CodBusqueda, which is fixed when the script is built, with the field's value,
            // which is read when the change event fires. On success the text box gets the text of
            // the reply's 'string' element and the error element is cleared.
            string Codigo = string.Format("$('#{0}').change(function() {{\r\n" , ObjCodigo) + 

            "$.ajax({\r\n" +
            " type: \"POST\", contentType: \"application/x-www-form-urlencoded; \"," +
            " url: \"AjaxWS.asmx/SelDescripcion\"," + 

            " data: \"CodBusqueda=" + CodBusqueda + "&Codigo=\"+$('#" + ObjCodigo + "').val()+\"\"," + 

            " dataType: \"xml\", success: function(xml) {" +
            "$(\"#" + ObjDescripcion + "\").val($(xml).find('string').text());" +
            "$(\"#" + ObjError + "\").html(\"\");" +

            " },  error: function(rq,err) {" +   
            "$(\"#" + ObjDescripcion + "\").val(\"\");" +     
            "$(\"#" + ObjError + "\").html(err+\": \"+rq.responseText);" +            
            " }" +
            "});" +
            "});";

            return Codigo;

        }

        /// <summary>
        /// On success every existing option is removed, then one option is added per 'Lista'
        /// element, with CODIGO as its value and DESCRIPCION as its text. On error the list is left
        /// empty.
        /// </summary>
        public static string Lista(string CodBusqueda, string ObjCodigo, string ObjLista, string ObjError)
        {

            string Codigo = string.Format("$('#{0}').change(function() {{\r\n", ObjCodigo) +
            "$.ajax({\r\n" +
            " type: \"POST\", contentType: \"application/x-www-form-urlencoded; \"," +
            " url: \"AjaxWS.asmx/SelLista\"," +

            " data: \"CodBusqueda=" + CodBusqueda + "&Codigo=\"+$('#" + ObjCodigo + "').val()+\"\"," +

            " dataType: \"xml\", success: function(xml) {" +
            //El listbox requiere en JQUERY, hacer borrado y crear objeto nuevo. No es posible cambiarle unicamente sus propiedades, por esa razón se hace la validación.
            " var select = $('#" + ObjLista + "');" +
            " $('#" + ObjLista + " >option').remove();" +
            "$(xml).find('Lista').each(function(){select.append(\"<option  value='\"+$(this).find('CODIGO').text()+\"'>\"+$(this).find('DESCRIPCION').text()+\"</option>\");});" +
            "$(\"#" + ObjError + "\").html(\"\");" +
            " },  error: function(rq,err) {" +
            " var select = $('#" + ObjLista + "');" +
            " $('#" + ObjLista + " >option').remove();" +
            "$(\"#" + ObjError + "\").html(err+\": \"+rq.responseText);" +
            " }" +
            "});" +
            "});";

            return Codigo;

        }
    }
}
