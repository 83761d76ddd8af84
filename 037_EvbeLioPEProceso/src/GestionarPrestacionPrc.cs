/*
 * Wraps a data-access object for economic benefits ("prestaciones") and their beneficiaries,
 * turning the screen's text input into typed values or DBNull before each database call.
 * CargarFiltro builds a search that can be limited to records inside or outside a set of effect
 * states. The other methods read, insert, update and delete beneficiaries; the writes check that
 * the beneficiaries' percentages for one benefit add up to no more than 100 and that a family
 * member is not listed twice. Every call goes through the shared motor and the single
 * GestionarPrestacionBD created in the constructor, so Dispose must come last.
 */
#pragma warning disable 1591
using System;
using System.Data;
using System.Linq;

using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;

namespace EvbeLio.PE.Proceso
{
    public class GestionarPrestacionPrc : IDisposable
    {
        #region Atributos
        /// <summary>
        /// Owned by the caller: Dispose never disposes it. It supplies the permission check, the
        /// sequence values, the current user and the effect-state lookups.
        /// </summary>
        private EVROLIN.HG.BD.Motor motor;
        /// <summary>
        /// Holds the data tables that the select and load calls fill. The methods read those tables
        /// right after the call that fills them.
        /// </summary>
        private GestionarPrestacionBD bdGestionarPrestacion;
        #endregion

        #region Constructores
        /// <summary>
        /// The data-access object is built over the same motor, so both layers share one connection
        /// context.
        /// </summary>
        public GestionarPrestacionPrc(EVROLIN.HG.BD.Motor motor)
        {
            this.motor = motor;
            this.bdGestionarPrestacion = new GestionarPrestacionBD(motor);
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Each filter left empty (or, for dates, not a valid date) becomes DBNull, which is passed
        /// on to mean "no filter". Non-empty code texts go through Convert.ToDecimal, which throws
        /// FormatException on non-numeric text.
        /// </summary>
        public IDbCommand CargarFiltro(string fechaSolicitud, string numeroSolicitud, string fechaNURF, string numeroNURF,
            string codTipoPrestacionPadre, string codTipoPrestacion, string codClasificacion,
            string codEmpleado, string codEstadoPrestacion, string tipoConsulta)
        {
            Object fechaSolicitud_DB = DBNull.Value;
            if (Validar.EsFecha(fechaSolicitud))
                fechaSolicitud_DB = Fecha.ParseFecha(fechaSolicitud);

            Object numeroSolicitud_DB = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroSolicitud))
                numeroSolicitud_DB = numeroSolicitud;

            Object fechaNURF_DB = DBNull.Value;
            if (Validar.EsFecha(fechaNURF))
                fechaNURF_DB = Fecha.ParseFecha(fechaNURF);

            Object numeroNURF_DB = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroNURF))
                numeroNURF_DB = numeroNURF;

            Object codTipoPrestacionPadre_DB = DBNull.Value;
            if (!string.IsNullOrEmpty(codTipoPrestacionPadre))
                codTipoPrestacionPadre_DB = Convert.ToDecimal(codTipoPrestacionPadre);

            Object codTipoPrestacion_DB = DBNull.Value;
            if (!string.IsNullOrEmpty(codTipoPrestacion))
                codTipoPrestacion_DB = Convert.ToDecimal(codTipoPrestacion);

            Object codClasificacion_DB = DBNull.Value;
            if (!string.IsNullOrEmpty(codClasificacion))
                codClasificacion_DB = Convert.ToDecimal(codClasificacion);

            Object codEmpleado_DB = DBNull.Value;
            if (!string.IsNullOrEmpty(codEmpleado))
                codEmpleado_DB = Convert.ToDecimal(codEmpleado);

            // The effect-state condition is passed on as raw SQL text. "G" keeps only the states
            // listed under AUTDOC and GESPRE, "C" keeps all other states, and any other value
            // leaves it empty. For example, if the lists are "1,2" and "3", "G" gives "IN
            // (1,2,3)".
            string estadosEfecto = "";
            if (tipoConsulta == "G") //Gestionar
            {
                string estadosEfectoAutorizado = PrestacionEconomicaPrc.ObtenerEstadoEfectoLista(motor, "AUTDOC");
                estadosEfectoAutorizado = estadosEfectoAutorizado + "," + PrestacionEconomicaPrc.ObtenerEstadoEfectoLista(motor, "GESPRE");
                estadosEfecto = "IN (" + estadosEfectoAutorizado + ")";
            }
            else if (tipoConsulta == "C") //Consultar
            {
                string estadosEfectoAutorizado = PrestacionEconomicaPrc.ObtenerEstadoEfectoLista(motor, "AUTDOC");
                estadosEfectoAutorizado = estadosEfectoAutorizado + "," + PrestacionEconomicaPrc.ObtenerEstadoEfectoLista(motor, "GESPRE");
                estadosEfecto = "NOT IN (" + estadosEfectoAutorizado + ")";
            }

            // The current certificate's user is passed along with the filters.
            return bdGestionarPrestacion.CargarFiltro(fechaSolicitud_DB, numeroSolicitud_DB, fechaNURF_DB, numeroNURF_DB, 
                codTipoPrestacionPadre_DB, codTipoPrestacion_DB, codClasificacion_DB, codEmpleado_DB, 
                ClasesGeneralesPrc.TextADecimal(codEstadoPrestacion), motor.Certificado.Usuario, estadosEfecto);
        }

        public BeneficiarioPrestacion SeleccionarBeneficiario(decimal codBeneficiarioPrestacion, bool registrarAuditoria)
        {
            // The "S" permission on BeneficiarioPrestacion is checked before anything is read.
            motor.Seguridad.Permiso("BeneficiarioPrestacion", "S");

            // This call fills the data object's table. The next line reads the result from that
            // table, not from a return value.
            bdGestionarPrestacion.SeleccionarBeneficiario(codBeneficiarioPrestacion, registrarAuditoria);
            GestionarPrestacionDs.BeneficiarioPrestacion_TPEDataTable dt = (GestionarPrestacionDs.BeneficiarioPrestacion_TPEDataTable)bdGestionarPrestacion.BeneficiarioPrestacion_TPEDataTable;

            return CargarBeneficiario(dt);
        }

        /// <summary>
        /// Maps only when exactly one row came back. With zero or several rows it returns an object
        /// with Existe false and every code left at 0.
        /// </summary>
        private BeneficiarioPrestacion CargarBeneficiario(GestionarPrestacionDs.BeneficiarioPrestacion_TPEDataTable dt)
        {
            BeneficiarioPrestacion beneficiarioPrestacion = new BeneficiarioPrestacion();

            if (dt.Rows.Count == 1)
            {
                GestionarPrestacionDs.BeneficiarioPrestacion_TPERow rowBeneficiarioPrestacion = (GestionarPrestacionDs.BeneficiarioPrestacion_TPERow)dt.Rows[0];
                beneficiarioPrestacion.CodBeneficiarioPrestacion = rowBeneficiarioPrestacion.CodBeneficiarioPrestacion;
                beneficiarioPrestacion.CodPrestacionEconomica = rowBeneficiarioPrestacion.CodPrestacionEconomica;
                beneficiarioPrestacion.Porcentaje = rowBeneficiarioPrestacion.Porcentaje;
                // A null family reference leaves FamiliarConsecutivoRef at 0.
                if (!rowBeneficiarioPrestacion.IsFamiliarConsecutivoRefNull())
                    beneficiarioPrestacion.FamiliarConsecutivoRef = rowBeneficiarioPrestacion.FamiliarConsecutivoRef;

                beneficiarioPrestacion.Existe = true;
            }
            else
                beneficiarioPrestacion.Existe = false;

            return beneficiarioPrestacion;
        }

        /// <summary>
        /// Returns the default view of the table the data object just refilled, so a later reload
        /// changes what the caller sees.
        /// </summary>
        public DataView CargarBeneficiarios(decimal codPrestacionEconomica)
        {
            bdGestionarPrestacion.CargarBeneficiarios(codPrestacionEconomica);
            return bdGestionarPrestacion.BeneficiariosPrestacionDataTable.DefaultView;
        }

        /// <summary>
        /// All checks run before a sequence number is taken, so invalid input uses up no sequence
        /// value.
        /// </summary>
        public void InsertarBeneficiario(string codPrestacionEconomica, string porcentaje, string familiarConsecutivo)
        {
            string valorPorcentaje = string.Empty;

            BeneficiarioPrestacion beneficiarioPrestacion = new BeneficiarioPrestacion();

            if (!Validar.EsNumero(codPrestacionEconomica))
                throw new ApplicationException("El código de la prestación económica no es válido.");
            beneficiarioPrestacion.CodPrestacionEconomica = Convert.ToDecimal(codPrestacionEconomica);

            if (!Validar.EsNumero(porcentaje))
                throw new ApplicationException("El valor del porcentaje no es válido.");
            // Passing 0 sums every existing beneficiary of the benefit. The new percentage is
            // added to that sum, and only a total above 100 is refused. For example, 60 existing
            // plus 40 gives 100 and is accepted, while 60 plus 50 gives 110 and throws.
            decimal sumaPorcentaje = bdGestionarPrestacion.ObtenerPorcentajeBeneficiarios(beneficiarioPrestacion.CodPrestacionEconomica, 0);
            valorPorcentaje += (sumaPorcentaje + Convert.ToDecimal(porcentaje)).ToString();
            if (Convert.ToDecimal(valorPorcentaje) > 100)
                throw new ApplicationException("El valor total del porcentaje de beneficiarios no puede ser mayor a 100.");
            beneficiarioPrestacion.Porcentaje = Convert.ToDecimal(porcentaje);

            // The family member is optional. A non-numeric value skips the duplicate check and is
            // stored through TextADecimal.
            if (Validar.EsNumero(familiarConsecutivo))
            {
                beneficiarioPrestacion.FamiliarConsecutivoRef = Convert.ToDecimal(familiarConsecutivo);

                // Reloads the benefit's current beneficiaries so the duplicate check sees the
                // stored rows.
                bdGestionarPrestacion.CargarBeneficiarios(beneficiarioPrestacion.CodPrestacionEconomica);
                GestionarPrestacionDs.BeneficiariosPrestacionDataTable dt = (GestionarPrestacionDs.BeneficiariosPrestacionDataTable)bdGestionarPrestacion.BeneficiariosPrestacionDataTable;
                if (dt.Any(x => x.FamiliarConsecutivoRef == beneficiarioPrestacion.FamiliarConsecutivoRef))
                    throw new ApplicationException("Ya existe este familiar como beneficiario de la prestación.");
            }
            // The new key comes from the BeneficiarioPrestacion_TPE sequence and is taken only
            // after validation.
            beneficiarioPrestacion.CodBeneficiarioPrestacion = (decimal)motor.ValorSecuencia("BeneficiarioPrestacion_TPE");

            bdGestionarPrestacion.InsertarBeneficiario(beneficiarioPrestacion.CodBeneficiarioPrestacion, 
                beneficiarioPrestacion.CodPrestacionEconomica, 
                beneficiarioPrestacion.Porcentaje, ClasesGeneralesPrc.TextADecimal(familiarConsecutivo));
        }

        /// <summary>
        /// Only the percentage is written. The benefit code is used just for the total check.
        /// </summary>
        public void ActualizarBeneficiario(string codBeneficiarioPrestacion, string codPrestacionEconomica, string porcentaje)
        {
            string valorPorcentaje = string.Empty;

            BeneficiarioPrestacion beneficiarioPrestacion = new BeneficiarioPrestacion();

            if (!Validar.EsNumero(codPrestacionEconomica))
                throw new ApplicationException("El código de la prestación económica no es válido.");
            beneficiarioPrestacion.CodPrestacionEconomica = Convert.ToDecimal(codPrestacionEconomica);

            if (!Validar.EsNumero(codBeneficiarioPrestacion))
                throw new ApplicationException("El código del beneficiario no es válido.");
            beneficiarioPrestacion.CodBeneficiarioPrestacion = Convert.ToDecimal(codBeneficiarioPrestacion);

            if (!Validar.EsNumero(porcentaje))
                throw new ApplicationException("El valor del porcentaje no es válido.");

            // Unlike the insert, which passes 0, this passes the beneficiary's own code to the
            // sum. The total is then the stored sum plus the new percentage, and it must not
            // exceed 100.
            decimal sumaPorcentaje = bdGestionarPrestacion.ObtenerPorcentajeBeneficiarios(beneficiarioPrestacion.CodPrestacionEconomica, beneficiarioPrestacion.CodBeneficiarioPrestacion);
            valorPorcentaje += (sumaPorcentaje + Convert.ToDecimal(porcentaje)).ToString();
            if (Convert.ToDecimal(valorPorcentaje) > 100)
                throw new ApplicationException("El valor total del porcentaje de beneficiarios no puede ser mayor a 100.");
            beneficiarioPrestacion.Porcentaje = Convert.ToDecimal(porcentaje);

            bdGestionarPrestacion.ActualizarBeneficiario(beneficiarioPrestacion.CodBeneficiarioPrestacion, 
                beneficiarioPrestacion.Porcentaje);
        }

        /// <summary>
        /// Only the numeric form of the code is checked before the delete.
        /// </summary>
        public void EliminarBeneficiario(string codBeneficiarioPrestacion)
        {
            BeneficiarioPrestacion beneficiarioPrestacion = new BeneficiarioPrestacion();

            if (!Validar.EsNumero(codBeneficiarioPrestacion))
                throw new ApplicationException("El código del beneficiario no es válido.");
            beneficiarioPrestacion.CodBeneficiarioPrestacion = Convert.ToDecimal(codBeneficiarioPrestacion);

            bdGestionarPrestacion.EliminarBeneficiario(beneficiarioPrestacion.CodBeneficiarioPrestacion);
        }

        /// <summary>
        /// Both keys must be numeric before the family member's document number is looked up.
        /// </summary>
        public string ObtenerFamiliarNumDocumento(string codEmpleado, string consecutivo)
        {
            if (!Validar.EsNumero(codEmpleado))
                throw new ApplicationException("El código del empleado no es válido.");

            if (!Validar.EsNumero(consecutivo))
                throw new ApplicationException("El consecutivo no es válido.");

            string identificacion = bdGestionarPrestacion.ObtenerFamiliarNumDocumento(Convert.ToDecimal(codEmpleado), Convert.ToDecimal(consecutivo));

            return identificacion;
        }

        /// <summary>
        /// Disposes the data object only when disposing is true, but always clears the reference.
        /// After this, any method call on this instance fails with a NullReferenceException.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
                bdGestionarPrestacion.Dispose();

            bdGestionarPrestacion = null;
        }

        #endregion

        /// <summary>
        /// No validation here. Convert.ToDecimal throws FormatException on non-numeric text and
        /// turns a null string into 0.
        /// </summary>
        public string ConsecutivoBeneficiarioPrestacion(string CodEmpleado, string Numdocumento, string Nombre)
        {
            string result = bdGestionarPrestacion.ConsecutivoBeneficiarioPrestacion(Convert.ToDecimal(CodEmpleado) ,Convert.ToDecimal(Numdocumento), Nombre);
            return result;
        }

        /// <summary>
        /// Runs the managed cleanup path. The motor stays open for its owner.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }

    /// <summary>
    /// Carries one beneficiary row between the data layer and callers. Existe tells whether the
    /// lookup found exactly one row.
    /// </summary>
    public class BeneficiarioPrestacion
    {
        public decimal CodBeneficiarioPrestacion { get; set; }
        public decimal CodPrestacionEconomica { get; set; }
        public decimal Porcentaje { get; set; }
        public decimal FamiliarConsecutivoRef { get; set; }

        public bool Existe { get; set; }
    }
}
