/*
 * Exception that collects field-level messages of several types and is thrown only when asked.
 * Callers add errors, warnings, information or success messages through the Agregar family, which
 * drops duplicates. They then call Validar, which throws this same instance if a message of the
 * chosen types exists. The catcher reads the list or the formatted text, and Limpiar empties it
 * for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVROLIN.HG.Comun
{
    public class ExcepcionGeneral : Exception 
    {
        /// <summary>
        /// Kept in insertion order, which is the order the text methods print.
        /// </summary>
        private List<ExcepcionEntidad> Mensajes;

        public bool EsUI { get; set; }

        public ExcepcionGeneral()
        {
            Mensajes = new List<ExcepcionEntidad>();

        }

        public List<ExcepcionEntidad> ObtenerMensajes()
        {
            return Mensajes;
        }

        /// <summary>
        /// A message with a Codigo is a duplicate when any stored message has the same Codigo
        /// ignoring case, whatever its text. One without Codigo is a duplicate only of another
        /// uncoded message with the same text ignoring case. A duplicate is not stored and the
        /// method returns false.
        /// </summary>
        public bool Agregar(ExcepcionEntidad mensaje)
        {
            if (!string.IsNullOrWhiteSpace(mensaje.Codigo))
            {
                if (Mensajes.Any(x => string.Compare(x.Codigo, mensaje.Codigo, true) == 0))
                    return false;
            }
            else
            {
                if (Mensajes.Any(x => string.IsNullOrWhiteSpace(x.Codigo) && string.Compare(x.Mensaje, mensaje.Mensaje, true) == 0))
                    return false;
            }

            Mensajes.Add(mensaje);
            return true;            
        }


        public bool Agregar(string Mensaje, string Codigo = null, ExcepcionTipo Tipo = ExcepcionTipo.ERROR, string InnerException = null)
        {
            var mensaje = new ExcepcionEntidad();
            mensaje.Mensaje = Mensaje;
            mensaje.Tipo = Tipo;
            mensaje.Codigo = Codigo;

            return Agregar(mensaje);
        }

        public bool AgregarRequerido(string Codigo = null, ExcepcionTipo Tipo = ExcepcionTipo.ERROR, string InnerException = null)
        {
            var Mensaje = "Campo requerido.";
            var mensaje = new ExcepcionEntidad();
            mensaje.Mensaje = Mensaje;
            mensaje.Tipo = Tipo;
            mensaje.Codigo = Codigo;

            return Agregar(mensaje);
        }

        public bool AgregarNoValido(string Codigo = null, ExcepcionTipo Tipo = ExcepcionTipo.ERROR, string InnerException = null)
        {
            var Mensaje = "Valor no válido.";
            var mensaje = new ExcepcionEntidad();
            mensaje.Mensaje = Mensaje;
            mensaje.Tipo = Tipo;
            mensaje.Codigo = Codigo;

            return Agregar(mensaje);
        }

        /// <summary>
        /// Adds a success message for mode I (created), U (saved) or D (deleted). Null counts as I,
        /// and any other mode stores an empty text. Having no Codigo, a second call with the same
        /// mode is dropped as a duplicate. Returns this so calls can be chained.
        /// </summary>
        public ExcepcionGeneral AgregarExitoso(string Modo = "I")
        {
            var Mensaje = string.Empty;

            if (Modo == null)
                Modo = "I";

            if (Modo.ToString().Equals("I"))
                Mensaje = "El registro se creó correctamente.";
            else if (Modo.ToString().Equals("U"))
                Mensaje = "La información se guardó correctamente.";
            else if (Modo.ToString().Equals("D"))
                Mensaje = "El registro se eliminó correctamente.";
           
            ExcepcionEntidad mensaje = new ExcepcionEntidad();
            mensaje.Mensaje = Mensaje;
            mensaje.Tipo = ExcepcionTipo.EXITOSO;

            Agregar(mensaje);

            return this;
        }

        /// <summary>
        /// Each message of the given type becomes "Campo 'Codigo': text" plus two spaces, or just
        /// the text plus two spaces when there is no Codigo; no match gives an empty string.
        /// </summary>
        public string ObtenerMensajesTexto(ExcepcionTipo Tipo)
        {
            string Resultado = string.Empty;

            foreach (ExcepcionEntidad Mensaje in Mensajes)
            {
                if (Mensaje.Tipo == Tipo)
                {
                    if (!string.IsNullOrWhiteSpace(Mensaje.Codigo))
                        Resultado += "Campo '" + Mensaje.Codigo + "': ";

                    Resultado += Mensaje.Mensaje + "  ";
                }
            }
            return Resultado;
        }

        /// <summary>
        /// Messages of every type, in insertion order, as ObtenerMensajesTexto(Tipo) writes them.
        /// </summary>
        public string ObtenerMensajesTexto()
        {
            string Resultado = string.Empty;

            foreach (ExcepcionEntidad Mensaje in Mensajes)
            {
                if (!string.IsNullOrWhiteSpace(Mensaje.Codigo))
                    Resultado += "Campo '" + Mensaje.Codigo + "': ";

                Resultado += Mensaje.Mensaje + "  ";
            }
            return Resultado;
        }

        /// <summary>
        /// Same layout, with sSeparador after each text instead of two spaces, so a non-empty
        /// result ends with one separator.
        /// </summary>
        public string ObtenerMensajesFormato(ExcepcionTipo Tipo, string sSeparador)
        {
            string Resultado = string.Empty;

            foreach (ExcepcionEntidad Mensaje in Mensajes)
            {
                if (Mensaje.Tipo == Tipo)
                {
                    if (!string.IsNullOrWhiteSpace(Mensaje.Codigo))
                        Resultado += "Campo '" + Mensaje.Codigo + "': ";

                    Resultado += Mensaje.Mensaje + sSeparador;
                }
            }
            return Resultado;
        }

        /// <summary>
        /// Throws this very instance, messages included, at the first listed type that has a
        /// message; returns normally when none match or the list is empty.
        /// </summary>
        public void Validar(List<ExcepcionTipo> TipoExcepcion)
        {
            for (int i = 0; i < TipoExcepcion.Count; i++)
            {
                if (Mensajes.Any(x => x.Tipo == TipoExcepcion[i]))
                    throw this;
            }
        }

        /// <summary>
        /// Lists all four types, so even a lone success message makes it throw.
        /// </summary>
        public void Validar()
        {
            List<ExcepcionTipo> TipoExcepcion = new List<ExcepcionTipo>();
            TipoExcepcion.Add(ExcepcionTipo.ERROR);
            TipoExcepcion.Add(ExcepcionTipo.ADVERTENCIA);
            TipoExcepcion.Add(ExcepcionTipo.EXITOSO);
            TipoExcepcion.Add(ExcepcionTipo.INFORMACION);
            this.Validar(TipoExcepcion);
        }

        public void Validar(ExcepcionTipo TipoExcepcion)
        {
            List<ExcepcionTipo> LTipoExcepcion = new List<ExcepcionTipo>();
            LTipoExcepcion.Add(TipoExcepcion);
            this.Validar(LTipoExcepcion);
        }

        public void Limpiar()
        {
            Mensajes.Clear();
        }        
    }
}
