namespace EVROLIN.HG.Web
{
	/// <summary>
	/// Descripción breve de Scripts.
	/// </summary>
	public class Scripts
	{
		public Scripts()
		{
		}
        /// <summary>
        /// Opens only a script element, without jQuery or a ready wrapper, and must be closed by
        /// Pie. The methods ending in Il return inline handler text that calls a function defined
        /// by the matching block method, so that block must be on the page as well.
        /// </summary>
        public static string Encabezado()
        {
            string Codigo = "<script language=\"JavaScript\">\r\n";
            return Codigo;
        }
        public static string Pie()
        {
            string Codigo = "</script>\r\n";
            return Codigo;
        }


        ///<summary>
        ///Función que sirve para notoficar con un mensaje al Integral
        ///</summary>
        ///<param name="Mensaje">Receibe como parametro el mensaje a desplegar en la alerta</param>
        ///<returns>Retorna la sentencia de notificación con los parametros recibido</returns>
        public static string Mensaje(string Mensaje)
        {
            string Codigo = "";
            // Only an empty message yields no script. Null is not equal to "", so it yields
            // alert('').
            if (Mensaje != "")
                Codigo = " alert('" + Mensaje + "');";
            return Codigo;
        }


	    /// <summary>
	    /// Función que sirve para almacenar el Script que mantiene el foco en la ventana modal
	    /// </summary>
	    /// <returns>Retorna el script en formato string con todas las etiquetas requeridas por el Integral</returns>
	    public static string VentanaModal()
	    {
            // setmyfocus refocuses the window and schedules itself again every 50 ms, so focus is
            // pulled back for as long as the window stays open.
            string Codigo = Encabezado() + "var myElem = self;\r\nsetmyfocus();\r\nsetTimeout('setmyfocus()',50);\r\nfunction setmyfocus()\r\n{\r\n myElem.focus();\r\n setTimeout('setmyfocus()',50);\r\n}\r\n" + Pie();
            return Codigo;
		}
		
	    /// <summary>
        /// Función que construye el script que sirve para abrir un popup
	    /// </summary>
	    /// <param name="Url">URL que se desea desplegar en el popup</param>
	    /// <param name="Nombre">Nombre del popup</param>
	    /// <returns>Retorna el script que ejecuta el popup </returns>
        public static string VentanaPopUp(string Url, string Nombre)
        {
            // The function is defined and called in the same block, so the popup opens, at 650 by
            // 500 pixels, as soon as the block is parsed.
            string Codigo = Encabezado() + "function AbrirPopupAuto (Url,Nombre)\r\n{\r\n" +
                "\tpopup = window.open(Url,Nombre,'resizable,scrollbars=1,width=650,height=500,left=100,top=100,modal=yes');\r\n}\r\n" +
                " AbrirPopupAuto('" + Url + "','" + Nombre + "');" + Pie();

            return Codigo;
        }


        public static string VentanaPopUp()
        {
            
            // Only defines AbrirPopup, at 550 by 300 pixels, and AsignarValor. Nothing opens until
            // the handler from VentanaPopUpIl runs.
            string Codigo = Encabezado() + 
                                    "function AbrirPopup (Url,Nombre)\r\n{" +
                                    "\r\n\tpopup = window.open(Url,Nombre,'resizable,scrollbars=1,width=550,height=300,left=100,top=100,modal=yes');" + 
                                    "\r\n}\r\n" +
                                    "\r\nfunction AsignarValor(Campo,Valor)\r\n{\r\n document.getElementById(Campo).value= Valor;\r\n}\r\n" +
                                    "\r\n" + Pie();
            
           return Codigo;
        }
             
	    /// <summary>
        /// Función que construye el script que sirve para realizar el llamado al jscrip de abrir un popup
	    /// </summary>
	    /// <param name="Url">URL que se desea desplegar en el popup</param>
	    /// <param name="Nombre">Nombre del popup</param>
	    /// <returns>Retorna el script que ejecuta el popup </returns>
        public static string VentanaPopUpIl(string Url, string Nombre)
        {
            string Codigo = "javascript:AbrirPopup('" + Url + "','" + Nombre + "');";
            return Codigo;
        }
        /// <summary>
        /// Función que construye el script que sirve especificarle al control padre del modal el valor seleccionado en el modal
        /// </summary>
        /// <param name="Campo">Del modal quien realizar el regreso del valor deseado</param>
        /// <param name="Valor">Valor que se desea retornar al control correspondiente</param>
        /// <returns>Retorna el script que asigna el valor a el campo deseado</returns>
        public static string AsignarValor(string Campo, string Valor)
        {
            // Calls RetornarValor, which is not the AsignarValor function that VentanaPopUp()
            // emits.
            string Codigo = "javascript:return RetornarValor('" + Campo + "','" + Valor + "');";
            return Codigo;
        }

        //**************************** VALIDACIÓN DE LOS CARAETERES ESPECIALES ********************************************
        public static string ValidarCaracteresEspeciales()
        {
            string Codigo;
            // The C# escape yields /[\W]/ in JavaScript. \W matches anything other than ASCII
            // letters, digits and underscore, so "ABC_1" passes while "año" or "A B" fails.
            string sbExpresionRegular = "/[\\W]/";
            // A failing value is cleared and the field is refocused. A passing value is rewritten
            // in upper case.
            Codigo = Encabezado() + 
                    "function ValidaTexto(ObjTexto, ObjMensaje)\r\n" +
                    "{\r\n" +
                    " var sCadenaRex = " + sbExpresionRegular + ";\r\n" +
                    " var Valor = document.getElementById(ObjTexto).value;\r\n" +
                    " if (Valor.match(sCadenaRex))\r\n" +
                    "  {\r\n" +
                    "    window.alert(\"Error: Este Campo NO permite caracteres especiales. Ej: (ñ, ., -, í, ó, %, &)\");\r\n" +
                    "\t   document.getElementById(ObjTexto).value= \"\";\r\n" +
                    "    document.getElementById(ObjTexto).focus();" +
                    "  }\r\n" +
                    "  else\r\n" +
                    "  {\r\n" +
                    "    document.getElementById(ObjTexto).value= Valor.toUpperCase();\r\n" +
                    "  }\r\n" +
                    "}\r\n" +
                    Pie();
            return Codigo;
        }
        public static string ValidarCaracteresEspecialesIl(string sObjTexto, string sObjMensaje)
        {
            string Codigo = "javascript:ValidaTexto('" + sObjTexto + "','" + sObjMensaje + "');";
            return Codigo;
        }

	    /// <summary>
	    /// Función que construye le script para cerrar el popup
	    /// </summary>
	    /// <returns>Retorna el script que realiza el cierre del popup</returns>
	    public static string AutoCerrarIl()
	    {
            // Returning false cancels the element's default action, such as a postback, whether or
            // not the window closes.
            string Codigo = "javascript:self.close(); return (false);";
            return Codigo;
		}
        
	    /// <summary>
	    /// Función que retorna el script de con la función de confirmar eliminación de un registro
	    /// </summary>
	    /// <returns>Retorna el script que le solicita la confirmación al usuario para eliminar el registro</returns>
        public static string ConfirmarEliminar()
        {
            string Codigo = Encabezado() +
                        "function ConfirmarEliminar()\r\n" +
                        "{\r\n" +
                        "  if (confirm('¿Desea eliminar el registro?')==true)\r\n" +
                        "    return (true);\r\n" +
                        "  else\r\n" +
                        "    return (false);\r\n" +
                        "}\r\n" +
                     Pie();
            return Codigo;
		}

        /// <summary>
        /// Función que retorna le script para que se ejecute al llamar la función de confirmar eliminar, para el control integral
        /// </summary>
        /// <returns>Retorna el script que controla el confirmar Eliminación</returns>
        public static string ConfimarEliminarIl()
        {
            // Returning the confirm result lets a "no" answer cancel the click, so the postback
            // does not run.
            string Codigo = "javascript:return ConfirmarEliminar();";
            return Codigo;
		}


        /// <summary>
        /// Función que retorna el script con la función de confirmar la continuación de un proceso irreversible
        /// </summary>
        /// <returns>Retorna el script que le solicita la confirmación al usuario para continuar con el proceso</returns>
        public static string ConfirmarImportar()
        {
            string Codigo = Encabezado() +
                        "function ConfirmarImportar()\r\n" +
                        "{\r\n" +
                        "  if (confirm('¿Desea continuar con el proceso, recuerde que es irreversible?')==true)\r\n" +
                        "    return (true);\r\n" +
                        "  else\r\n" +
                        "    return (false);\r\n" +
                        "}\r\n" +
                     Pie();
            return Codigo;
        }

        public static string ConfirmarImportarArchivos()
        {
            // Defines a function also named ConfirmarImportar. If both this block and
            // ConfirmarImportar() are on one page, ConfimarImportarIl calls whichever definition
            // comes later.
            string Codigo = Encabezado() +
                        "function ConfirmarImportar()\r\n" +
                        "{\r\n" +
                        "  if (confirm('!Va iniciar el proceso de cargue de archivos planos. El tiempo de procesamiento puede variar según de la cantidad de registros del archivo! \\n ¡Desea Continuar!')==true)\r\n" +
                        "    return (true);\r\n" +
                        "  else\r\n" +
                        "    return (false);\r\n" +
                        "}\r\n" +
                     Pie();
            return Codigo;
        }

        /// <summary>
        /// Función que retorna le script para que se ejecute al llamar la función de confirmar importar, para el control integral
        /// </summary>
        /// <returns>Retorna el script que controla el confirmar Importación</returns>
        public static string ConfimarImportarIl()
        {
            string Codigo = "javascript:return ConfirmarImportar();";
            return Codigo;
        }


        /** 
         * regresa la función para la confirmacion de un mensaje
         */
        public static string ConfirmarMensaje()
        {
            string Codigo = Encabezado() +
                        "function ConfirmarMensaje(Mensaje)\r\n" +
                        "{\r\n" +
                        "  if (confirm(Mensaje)==true)\r\n" +
                        "    return (true);\r\n" +
                        "  else\r\n" +
                        "    return (false);\r\n" +
                        "}\r\n" +
                     Pie();
            return Codigo;
        }
        /** 
         * regresa lo que ejecutara el evento onclick de un boton
         */
        public static string ConfimarMensajeIl(string Mensaje)
        {
            string Codigo = "javascript:return ConfirmarMensaje('" + Mensaje + "');";
            return Codigo;
        }


        public static string ControlMaxLength()
        {
            string Codigo = Encabezado() +
                        "function ControlMaxLength(obj,max)\r\n" +
                        "{\r\n" +
                        " if (obj.value.length>max)\r\n" +
                        "   obj.value=obj.value.substring(0,max);\r\n" +
                        "}\r\n" +
                     Pie();
            return Codigo;
        }
        public static string ControlMaxLengthIl(int Max)
        {
            // Passes the element itself as obj. With Max 10 and 12 characters typed, only the
            // first 10 are kept. ControlMaxLength returns nothing, so the event is never
            // cancelled.
            string Codigo = "javascript:return ControlMaxLength(this," + Max.ToString() +");";
            return Codigo;
        }
        
        /** 
         * regresa la función para la Confirmacion de activar o inactivar un registro
         */
        public static string ConfirmarReactivacionIl()
        {
            string Codigo;
            // Needs the ConfirmarReactivacion() block on the page. A "no" answer cancels the
            // click.
            Codigo = "javascript:return ConfirmarReactivacion();";
            return Codigo;
        }
        /** 
         * regresa la función para la confirmacion de activar o inactivar un registro
         */
        public static string ConfirmarReactivacion()
        {
            
            string
            Codigo = Encabezado() +
                        "function ConfirmarReactivacion()\r\n" +
                        "{\r\n" +
                        "  if (confirm('¿Desea reactivar el registro?')==true)\r\n" +
                        "    return (true);\r\n" +
                        "  else\r\n" +
                        "    return (false);\r\n" +
                        "}\r\n" +
                     Pie();               
            return Codigo;
        }

		
	}
}
