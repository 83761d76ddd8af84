using System;
using EvbeLio.PP.BD;
using EvbeLio.EO.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml;
using EvbeLio.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;
using EVROLIN.HG;

namespace EvbeLio.EO.Proceso
{
    /// <summary>
    /// Imports work-team records. Each record links an employee to a supervisor, or closes the
    /// employee's current team link when the supervisor column holds "D". Only action "I" does any
    /// work.
    /// </summary>
    public class ImportarEquipoTrabajoPrc : BasePrc, IArchivoImportacion
    {
        private Validar Herramientas;
        public string sFlagCodEmpleado = "Initial";


        public ImportarEquipoTrabajoPrc(Motor motor) : base(motor)
        {
            Herramientas = new Validar();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            int iNumCarac = 0;
            int i = 0;
            ParamProcesar pParamProcesar = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), ParamXML);
            Object[] ArrReg, arrTmp;

            // char.Parse throws unless Separador is exactly one character. Each field is the text
            // between occurrences of that character.
            string[] arrRegistro = pParamProcesar.Registro.Split(new char[] { char.Parse(pParamProcesar.Separador) });

            ArrReg = arrRegistro;
            arrTmp = new Object[ArrReg.Length];

            iNumCarac = ArrReg.GetUpperBound(0);

            // An upper bound of 0 means the record split into a single field, which is what
            // happens when the separator never occurs in it, including an empty record.
            if (iNumCarac == 0) throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            #region "Recupero estructura del archivo xml"
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(pParamProcesar.EstructuraXML);
            System.Xml.XmlNode nRoot = doc.GetElementsByTagName("Estructura")[0];
            System.Xml.XmlNodeList nL = nRoot.SelectNodes("Columna");
            #endregion

            // The field count must match the Columna nodes in Estructura one for one, because each
            // field is validated against the column at the same position.
            if (ArrReg.Length != nL.Count)
            {
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", nL.Count, ArrReg.Length));
            }
            switch (pParamProcesar.Accion)
            {

                case "I":
                    // Bit 1 of Opciones gates the import; with it clear, nothing is written.
                    // Actions U, D and E also do nothing.
                    if ((pParamProcesar.Opciones & 1) == 1)
                    {
                        for (i = 0; i < ArrReg.Length; i++)
                        {
                            arrTmp[i] = Herramientas.ValidarxEstrucXML2(pParamProcesar.EstructuraXML, i, ArrReg[i].ToString(), "");
                        }

                        // Only the first two columns are used: the employee, then either the
                        // supervisor number or "D".
                        GestionarEquipoTrabajo(arrTmp[0], arrTmp[1]);
                    }
                    break;

                case "U":
                    break;

                case "D":
                    break;

                case "E":
                    break;
            }

        }

        public void GestionarEquipoTrabajo(Object Empleado, Object Jefe)
        {
            try
            {
                using (EquipoTrabajoPrc prcEquipoTrabajo = new EquipoTrabajoPrc(Motor,false))

                {
                    decimal CodEmpleado = 0;
                    decimal CodEmpleadoJefe = 0;
                    ValidarCampos(Empleado, Jefe, ref CodEmpleado, ref CodEmpleadoJefe);


                    // "D" is compared case-insensitively, so "d" also closes the link.
                    if (Jefe.ToString().Equals("D", StringComparison.OrdinalIgnoreCase))
                    {
                        EquipoTrabajo_MEO EquipoTrabajo = new EquipoTrabajo_MEO();
                        EquipoTrabajo = prcEquipoTrabajo.Seleccionar(CodEmpleado);

                        if (EquipoTrabajo != null)
                        {
                            EquipoTrabajo.ESTADO = "I";
                            prcEquipoTrabajo.Actualizar(EquipoTrabajo);
                        }
                        else
                        {
                            throw new ApplicationException("El empleado no se encuentra en ningun equipo de trabajo.");
                        }
                    }
                    else
                    {
                        // With no current link, a new one is inserted, active from now and
                        // confirmed "A".
                        EquipoTrabajo_MEOE EquipoTrabajo = prcEquipoTrabajo.CargarEquipoTrabajo(CodEmpleado);

                        if (EquipoTrabajo == null)
                        {
                            EquipoTrabajo = new EquipoTrabajo_MEOE();
                            EquipoTrabajo.EquipoTrabajo.CODEMPLEADO = CodEmpleado;
                            EquipoTrabajo.EquipoTrabajo.CODEMPLEADOPADRE = CodEmpleadoJefe;
                            EquipoTrabajo.EquipoTrabajo.ESTADO = "A";
                            EquipoTrabajo.EquipoTrabajo.FECHAINICIAL = DateTime.Now;
                            EquipoTrabajo.EquipoTrabajo.CONFIRMADO = "A";
                            prcEquipoTrabajo.Insertar(EquipoTrabajo.EquipoTrabajo);
                        }
                        else
                        {
                            // The current link is set inactive before the new one is inserted. The
                            // update object carries only CODEMPLEADO and ESTADO. The same object
                            // is reused for the insert, so ESTADO goes back to "A", and the new
                            // link starts tomorrow with CONFIRMADO "E".
                            EquipoTrabajo = new EquipoTrabajo_MEOE();
                            EquipoTrabajo.EquipoTrabajo.ESTADO = "I";
                            EquipoTrabajo.EquipoTrabajo.CODEMPLEADO = CodEmpleado;
                            prcEquipoTrabajo.Actualizar(EquipoTrabajo.EquipoTrabajo);

                            EquipoTrabajo.EquipoTrabajo.CODEMPLEADOPADRE = CodEmpleadoJefe;
                            EquipoTrabajo.EquipoTrabajo.ESTADO = "A";
                            EquipoTrabajo.EquipoTrabajo.FECHAINICIAL = DateTime.Now.AddDays(1);
                            EquipoTrabajo.EquipoTrabajo.CONFIRMADO = "E";
                            prcEquipoTrabajo.Insertar(EquipoTrabajo.EquipoTrabajo);
                        }
                    }
                }
            }
            catch (ExcepcionGeneral e)
            {
                throw new ApplicationException(e.ObtenerMensajesTexto());
            }
        }

        /// <summary>
        /// Throws on the first failed check. CodEmpleadoJefe stays 0 when Jefe is "D".
        /// </summary>
        public void ValidarCampos(Object Empleado, Object Jefe, ref decimal CodEmpleado, ref decimal CodEmpleadoJefe)
        {
            using (var prcClasesGenerales = new ClasesGeneralesHGBD(Motor))
            using (var prcEmpleado = new EmpleadoBD(Motor))
            using (var prcVinculacion = new VinculacionBD(Motor))
            using (var prcDetViculacion = new VinculacionDetBD(Motor))
            {
                #region "validar estructura empleado "
                if (Empleado == null || !Validar.EsNumero(Empleado.ToString())) throw new ApplicationException("Empleado no válido");
                // The unboxing cast requires Empleado to hold a boxed decimal. A zero employee
                // number is rejected before any lookup.
                if (((decimal)Empleado).Equals(0)) throw new ApplicationException("Empleado no válido");
                CodEmpleado = prcEmpleado.ObtenerCodEmpleado(decimal.Parse(Empleado.ToString()));
                // A code of 0 from the lookup means no employee matches the number.
                if (CodEmpleado.Equals(0)) throw new ApplicationException("Empleado no existe");
                // -1 signals no current employment link, and 0 from the detail lookup signals no
                // active detail.
                if (prcVinculacion.ObtieneVinculacionActual(CodEmpleado).Equals(-1)) throw new ApplicationException("El empleado no cuenta con una vinculación activa");
                if (prcDetViculacion.VinculacionDetActual(CodEmpleado, string.Empty).Equals(0)) throw new ApplicationException("El empleado no cuenta con un detalle activo");
                // Jefe must be a string here. An empty value is reported as both an invalid
                // supervisor and an invalid action, since the column carries either one.
                if (Jefe == null || ((string)Jefe).Equals(string.Empty, StringComparison.OrdinalIgnoreCase)) throw new ApplicationException("Jefe o Acción no válida");

                #endregion

                if (!((string)Jefe).Equals("D", StringComparison.OrdinalIgnoreCase))
                {
                    if (!Validar.EsNumero(Jefe.ToString())) throw new ApplicationException("Jefe no válido");
                    CodEmpleadoJefe = prcEmpleado.ObtenerCodEmpleado(decimal.Parse(Jefe.ToString()));
                    if (CodEmpleadoJefe.Equals(0)) throw new ApplicationException("Jefe no existe");
                }
            }
        }



    }

}
