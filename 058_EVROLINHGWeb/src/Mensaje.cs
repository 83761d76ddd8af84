using System;

namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Estructura que contiene los datos necesarios para mostrar un mensaje en un formulario, dependiendo del UC
    /// </summary>
    public class Mensaje
    {
        /// <summary>
        /// Nombre descriptivo del objeto en cuestión
        /// </summary>
        private string sObjeto;

        /// <summary>
        /// Tipo de acción sobre el objeto
        /// </summary>
        private string sAccion;

        /// <summary>
        /// Observaciones opcionales en caso de error
        /// </summary>
        private string sObs = "";

        /// <summary>
        /// Constructor principal, donde tenemos el nombre del objeto, la acción y las observaciones
        /// </summary>
        /// <param name="Objeto">Nombre descriptivo del objeto</param>
        /// <param name="Accion">Tipo de acción sobre el objeto
        /// 
        /// Acción debe ser I U D E
        /// 
        /// Insertar
        /// Actualizar
        /// Eliminar
        /// Ejecutar
        /// 
        /// </param>
        public Mensaje(string Objeto, string Accion, string Obs)
        {
            // Objeto must not be blank, or an ApplicationException is thrown. A null Objeto or
            // Accion also throws, before any field is set.
            if ("IUDE".IndexOf(Accion) == -1 || Objeto.Trim() == "") throw new System.ApplicationException("Acción debe ser I U D E. Objeto es nombre descriptivo del UC");
            sObjeto = Objeto;
            sAccion = Accion;
            sObs = Obs;
        }

        /// <summary>
        /// Construtor usado solo cuando el error es de tipo requerido
        /// </summary>
        /// <param name="Obs">Observaciones en el caso de que el error sea de tipo requerido</param>
        public Mensaje(string Obs)
        {
            // With Accion empty, InfoMensaje returns only Obs.
            sObjeto = "";
            sAccion = "";
            sObs = Obs;
        }

        /// <summary>
        /// Constructor que no usa observaciones
        /// </summary>
        /// <param name="Objeto">Nombre descriptivo del objeto</param>
        /// <param name="Accion">Tipo de acción sobre el objeto
        /// 
        /// Acción debe ser I U D E
        /// 
        /// Insertar
        /// Actualizar
        /// Eliminar
        /// Ejecutar
        /// 
        /// </param>
        public Mensaje(string Objeto, string Accion)
        {
            // Obs keeps its "" initializer here, so InfoMensaje still ends with ". ".
            if ("IUDE".IndexOf(Accion) == -1 || Objeto.Trim() == "") throw new System.ApplicationException("Acción debe ser I U D E. Objeto es nombre descriptivo del UC");
            sObjeto = Objeto;
            sAccion = Accion;
        }

        /// <summary>
        /// Método que obtiene el mensaje en pasado, dependiendo de la acción
        /// </summary>
        /// <returns>Retorna el mensaje</returns>
        private string AccionPasado()
        {
            switch (sAccion)
            {
                case "I": return "insertó";
                case "U": return "actualizó";
                case "D": return "eliminó";
                case "E": return "ejecutó";
                default : return "";
            }
        }

        /// <summary>
        /// Propiedad InfoMensaje usada en los formularios
        /// </summary>
        public string InfoMensaje
        {
            get
            {
                // For example, Objeto "Cliente", Accion "U" and Obs "" give "Se actualizó la
                // información en Cliente. ". Accion "E" gives "Se ejecutó la solicitud de Cliente.
                // " instead.
                if (sAccion == "")
                    return sObs;
                else
                    if (sAccion == "E")
                        return "Se ejecutó la solicitud de " + sObjeto + ". " + sObs;
                    else
                        return "Se " + AccionPasado() + " la información en " + sObjeto + ". " + sObs;
            }
        }
    }
}
