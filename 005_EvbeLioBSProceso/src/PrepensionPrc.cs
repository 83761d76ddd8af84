using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;


namespace EvbeLio.BS.Proceso
{
    /// <summary>
    /// Entidad PrepensionPrc para ser usado  la capa de Aplicación
    /// </summary>
    public class PrepensionPrc : BasePrc
    {
        /// <summary>
        /// One PrepensionBD serves the whole instance. The CandidatosDataTable that
        /// CargarCandidatos fills is the same one InsertarMasivo reads next.
        /// </summary>
        private PrepensionBD bdPrepension;

        public PrepensionPrc(Motor MotorBD) : base(MotorBD) { bdPrepension = new PrepensionBD(MotorBD); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdPrepension.Dispose();
            }
            bdPrepension = null;
            base.Dispose(disposing);
        }

        private void InsertarRequisitos(decimal CodEmpleado, decimal CodPensionTipo, string ListaRequisitos) {
            // Inserts one requirement row per comma-separated code, so "3,7,12" gives three rows.
            // The first item that fails Validar.EsNumero throws ApplicationException, and rows
            // already inserted stay. A null list throws NullReferenceException.
            foreach (string iRequisito in ListaRequisitos.Split(','))
            {
                    if ( !Validar.EsNumero(iRequisito) ) throw new ApplicationException("Error insertando Requisito. Requisito debe ser numerico");
                    bdPrepension.InsertarRequisito(CodEmpleado, CodPensionTipo, decimal.Parse(iRequisito));
            }
        }

        /// <summary>
        /// Inserta un Prepension
        /// </summary>
        /// <param name="CodEmpleado">Código del Empleado</param>
        /// <param name="FechaSolicitud">Fecha de solicitud</param>
        /// <param name="CodPensionTipo">Código del tipo de pensión</param>
        /// <param name="CodPrepensionEstado">Código del estado del Prepension</param>
        /// <param name="FechaEstado">Fecha del estado</param>
        /// <param name="ListaRequisitos">Códigos de requisitos separados por coma</param>
        public void Insertar(decimal CodEmpleado, DateTime FechaSolicitud, decimal CodPensionTipo, decimal CodPrepensionEstado, DateTime FechaEstado, object FechaAprobacion, object Obs, string ListaRequisitos)
        {
            // The request row is written before its requirements. If a requirement then fails,
            // this method does not remove that row.
            bdPrepension.Insertar(CodEmpleado, FechaSolicitud, CodPensionTipo, CodPrepensionEstado, FechaEstado, FechaAprobacion, Obs);
            InsertarRequisitos(CodEmpleado, CodPensionTipo, ListaRequisitos);
        }
        /// <summary>
        /// Proceso que revisa el archivo de nomina y de acuerdo a las caracteristicas
        /// </summary>
        public void InsertarMasivo(string CodNomina, ref decimal TotalRegistros, ref decimal Insertados)
        {
            // Characters 0–3 of CodNomina are the year and 4–5 the month, and the day is always 1.
            // This date serves as both request and status date. Fewer than six characters or a
            // month outside 1–12 throws ArgumentOutOfRangeException. Non-digits throw
            // FormatException.
            DateTime Fecha = new DateTime(int.Parse(CodNomina.Substring(0, 4)), int.Parse(CodNomina.Substring(4, 2)), 1);
            bdPrepension.CargarCandidatos(CodNomina);
            Object RequisitosDef;
            // TotalRegistros counts every loaded candidate, including those skipped because a
            // request already exists. Insertados counts only the new ones.
            TotalRegistros = bdPrepension.CandidatosDataTable.Rows.Count;
            Insertados = 0;
            foreach (PrepensionDs.CandidatosRow iCandidato in bdPrepension.CandidatosDataTable)
                if (!bdPrepension.Existe(iCandidato.CodEmpleado))
                {
                    // Default requirements are looked up by the candidate's Valor, which also
                    // becomes the pension type. Null and DBNull both mean none are set, and either
                    // aborts the run. Requests created earlier in the loop stay. A value found is
                    // cast to string and must be a list InsertarRequisitos accepts.
                    RequisitosDef = bdPrepension.RequisitosPorDefecto(iCandidato.Valor);
                    if (RequisitosDef == null ) throw new ApplicationException("No existen Requisitos por defecto para pensión tipo=" + iCandidato.Valor.ToString());
                    if (RequisitosDef == DBNull.Value) throw new ApplicationException("No existen Requisitos por defecto para pensión tipo=" + iCandidato.Valor.ToString());
                    // Generated requests get status 1, no approval date and a fixed note.
                    Insertar(iCandidato.CodEmpleado, Fecha, iCandidato.Valor, 1, Fecha, DBNull.Value, "Generado por concepto de nomina", (string) RequisitosDef);
                    Insertados++;
                }
        }

        /// <summary>
        /// Actualiza un Prepension
        /// </summary>
        /// <param name="CodEmpleado">Código del Empleado</param>
        /// <param name="FechaSolicitud">Fecha de solicitud</param>
        /// <param name="CodPensionTipo">Código del tipo de pensión</param>
        /// <param name="CodPrepensionEstado">Código del estado del Prepension</param>
        /// <param name="FechaEstado">Fecha del estado</param>
        /// <param name="ListaRequisitos">Códigos de requisitos separados por coma</param>
        public void Actualizar(decimal CodEmpleado, DateTime FechaSolicitud, decimal CodPensionTipo, decimal CodPrepensionEstado, DateTime FechaEstado, object FechaAprobacion, object Obs, string ListaRequisitos)
        {
            // Old requirements are removed first so the new list replaces them instead of adding
            // to them. The delete takes only the employee code, so it clears that employee's
            // requirements for every pension type.
            bdPrepension.BorrarRequisito(CodEmpleado);
            bdPrepension.Actualizar(CodEmpleado, FechaSolicitud, CodPensionTipo, CodPrepensionEstado, FechaEstado, FechaAprobacion, Obs);
            InsertarRequisitos(CodEmpleado, CodPensionTipo, ListaRequisitos);
        }

        /// <summary>
        /// Borra un Prepension
        /// </summary>
        /// <param name="CodEmpleado">Código del Empleado</param>
        public void Borrar(decimal CodEmpleado)
        {  
            // Requirements go before the request row, so no requirement rows remain for the
            // employee.
            bdPrepension.BorrarRequisito(CodEmpleado);
            bdPrepension.Borrar(CodEmpleado);
        }

        /// <summary>
        /// Carga la Lista segun parametros especificados
        /// </summary>
        public IDbCommand CargarFiltro(decimal CodEmpleado, object Desde, object Hasta, decimal CodPensionTipo, decimal CodPrepensionEstado)
        {
            PrepensionBD bdPrepension = new PrepensionBD(Motor);
            IDbCommand Cmd = bdPrepension.CargarFiltro(CodEmpleado, Desde, Hasta, CodPensionTipo, CodPrepensionEstado);
            return Cmd;
        }
    }
}
