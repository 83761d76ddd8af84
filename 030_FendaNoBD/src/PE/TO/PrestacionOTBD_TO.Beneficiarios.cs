/*
 * Data access for work-order benefit cases, built on the shared _contexto (Entity Framework) and
 * _dbConnection (Dapper) from BaseBD. A raw SQL query balances assignments by choosing the user
 * with the lightest load for today, while the other methods read rows by case code and change
 * benefit, private fund, beneficiary and reference data through the context. Each write method
 * calls SaveChanges itself, so callers need no separate commit step. ActualizarRadicadosRefOT
 * fills the reference columns that PrestacionOTLista later filters on for pension rows.
 */
using FendaNo.BD.Contexto.TO;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Dapper;
using System.Data.SqlClient;
using System.Globalization;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionOTBD_TO : BaseBD
    {
        public string ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal codAsignacion)
        {
            // Only active users holding the permission on the object qualify, with the object name
            // compared case-insensitively, and DISTINCT keeps a user with several matching roles
            // from being listed twice. Each user's count covers only today's assignments under
            // codAsignacion whose case has a row in PRESTACIONOT_VPE with a state in
            // estadosValidos (any state when the list is empty), and the LEFT JOINs keep
            // users with no assignments at a count of 0. Dates are compared as yyyyMMdd, so the
            // time of day is ignored.
            string filtroEstados = estadosValidos != null && estadosValidos.Any() ? $" AND PP.CODESTADOPRESTACION IN ({string.Join(",", estadosValidos.Select(e => e.ToString(CultureInfo.InvariantCulture)))})" : "";
            // Ascending order on CANTIDAD puts the least-loaded user first. If two users have 0
            // and 3 matching assignments today, the one with 0 comes back. The query sets no
            // tie-break, so which tied user comes first is left to the database.
            string sql = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOPRESTACION IS NOT NULL{filtroEstados} THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE Upper(AO.OBJETO) = Upper(:objeto)
                        AND AO.PERMISO = :permiso
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PRESOTASIGNACIONDET_TPE PD
                    ON PD.USUARIO = RU.USUARIO AND CODASIGNACION = :codAsignacion
					AND TO_CHAR(PD.FECHA, 'yyyyMMdd') = TO_CHAR(to_date('{DateTime.Today.ToString("yyyy/MM/dd")}','yyyy/mm/dd'), 'yyyyMMdd')
                    LEFT JOIN PRESTACIONOT_VPE PP
                    ON  PD.CODPRESTACION = PP.CODPRESTACION
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
            // Parameters bind by name from the anonymous object. FirstOrDefault returns null when
            // no active user holds the permission, so callers must handle a missing assignee.
            return _dbConnection.Query<string>(sql, new { objeto, permiso, codAsignacion }).FirstOrDefault();
        }

        /// <summary>
        /// A case row for codPrestacion must exist, because the result of the lookup is
        /// dereferenced at once to read its state.
        /// </summary>
        public decimal ObtenerFaseOT(decimal codPrestacion)
        {
            decimal? codEstadoPrestacion = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACION;
            // States 1, 2 and 4 map to phase 1 and state 3 maps to phase 2. Any other state, or a
            // null state, gives 0. For example, state 4 returns 1 and state 7 returns 0.
            if (codEstadoPrestacion == 1 || codEstadoPrestacion == 2 || codEstadoPrestacion == 4)
                return 1;
            else if (codEstadoPrestacion == 3)
                return 2;
            else
                return 0;
        }

        public decimal ObtenerBasico(string numDocumento, decimal codTipoDocumento, DateTime fecha)
        {
            var codTiposPrestacion = new List<decimal> { 1, 2 };

            return decimal.One;
        }

        public PensionadoOTDatos_TO ObtenerPensionadoOTDatos(decimal numVinculacionRef)
        {
            var codTiposPrestacion = new List<decimal> { 1, 2 };

            PensionadoOTDatos_TO modelo = new PensionadoOTDatos_TO();

            return modelo;
        }

        public List<PensionadoOTDatos_TO> ObtenerListaPensionadoOTDatos(string numDocumento, decimal codTipoDocumento, decimal codTipoPrestacion)
        {
            List<decimal> codTiposPrestacion = new List<decimal> { 1, 2 };

            List<PensionadoOTDatos_TO> ListaModelo = new List<PensionadoOTDatos_TO>();

            return ListaModelo;
        }

        public void EliminarPresOTFondosPrivado(decimal codPensionFondoPrivado)
        {
            // A row with this code must exist, because the lookup result goes straight to Remove.
            // The delete is committed immediately.
            PresOTFondoPrivado_MPE_TO modelo = _contexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            _contexto.PresOTFondoPrivado_MPE.Remove(modelo);
            _contexto.SaveChanges();
        }

        public List<PresOTFondoPrivado_MPE_TO> CargarPresOTFondosPrivado(decimal codPrestacion)
        {
            // Returns every private-fund row for the case, or an empty list when there are none.
            var resul = _contexto.PresOTFondoPrivado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();

            return resul;
        }

        /// <summary>
        /// tipo picks the table: "PEN" for pension, "AUX" for auxiliary, "CES" for the third kind.
        /// It is matched exactly and case-sensitively, and any other value updates nothing. The row
        /// for codPrestacion must exist in the chosen table.
        /// </summary>
        public void ActualizarRadicadosRefOT(decimal codPrestacion, decimal? codPrestacionRef, string numeroRadicadoRef, DateTime? fechaRadicadoRef, string numeroActoRef, DateTime? fechaActoRef, DateTime? fechaNotificacionRef, DateTime?
            fechaPagoRef, decimal? valorPagoRef, string tipo)
        {
            if (tipo == "PEN")
            {
                PrestacionOTPen_MPE_TO modelo = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

                // All eight reference fields are overwritten as given, so passing null clears a
                // stored value rather than keeping it.
                modelo.CODPRESTACIONREF = codPrestacionRef;
                modelo.NUMERORADICADOREF = numeroRadicadoRef;
                modelo.FECHARADICADOREF = fechaRadicadoRef;
                modelo.NUMEROACTOREF = numeroActoRef;
                modelo.FECHAACTOREF = fechaActoRef;
                modelo.FECHANOTIFICACIONREF = fechaNotificacionRef;
                modelo.FECHAPAGOREF = fechaPagoRef;
                modelo.VALORPAGOREF = valorPagoRef;

            }
            if (tipo == "AUX")
            {
                PrestacionOTAux_MPE_TO modelo = _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

                modelo.CODPRESTACIONREF = codPrestacionRef;
                modelo.NUMERORADICADOREF = numeroRadicadoRef;
                modelo.FECHARADICADOREF = fechaRadicadoRef;
                modelo.NUMEROACTOREF = numeroActoRef;
                modelo.FECHAACTOREF = fechaActoRef;
                modelo.FECHANOTIFICACIONREF = fechaNotificacionRef;
                modelo.FECHAPAGOREF = fechaPagoRef;
                modelo.VALORPAGOREF = valorPagoRef;

            }
            if (tipo == "CES")
            {
                PrestacionOTCes_MPE_TO modelo = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

                modelo.CODPRESTACIONREF = codPrestacionRef;
                modelo.NUMERORADICADOREF = numeroRadicadoRef;
                modelo.FECHARADICADOREF = fechaRadicadoRef;
                modelo.NUMEROACTOREF = numeroActoRef;
                modelo.FECHAACTOREF = fechaActoRef;
                modelo.FECHANOTIFICACIONREF = fechaNotificacionRef;
                modelo.FECHAPAGOREF = fechaPagoRef;
                modelo.VALORPAGOREF = valorPagoRef;

            }

            // One save commits whichever branch ran. With an unknown tipo nothing was changed
            // here, so nothing from this method is written.
            _contexto.SaveChanges();
        }

        public List<PrestacionOTBeneficiario_M_TO> CargarBeneficiarios(decimal codPrestacion)
        {
            // Each beneficiary entity is wrapped in a PrestacionOTBeneficiario_M_TO. An unknown
            // case code yields an empty list.
            var resul = _contexto.PrestacionOTBeneficiario.Where(x => x.CODPRESTACION == codPrestacion).
                Select(pb => new PrestacionOTBeneficiario_M_TO { PrestacionOTBeneficiario = pb }).ToList();

            return resul;
        }

        public void ActualizarPorcentaje(decimal codPrestacionOTBeneficiario, decimal porcentaje)
        {
            // An unknown beneficiary code is ignored silently, with no save. The percentage is
            // stored as given, with no range check in this method.
            PrestacionOTBeneficiario_TO modelo = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codPrestacionOTBeneficiario);
            if (modelo != null)
            {
                modelo.PORCENTAJEPAGO = porcentaje;
                _contexto.SaveChanges();
            }
        }

        public void ActualizarSuspendido(decimal codPrestacionOTBeneficiario, string suspendido)
        {
            // The suspended flag is stored as the string passed in. When no beneficiary matches,
            // nothing changes and nothing is saved.
            PrestacionOTBeneficiario_TO modelo = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codPrestacionOTBeneficiario);
            if (modelo != null)
            {
                modelo.SUSPENDIDO = suspendido;
                _contexto.SaveChanges();
            }
        }

        public void ActualizarPensionOT(decimal codPrestacion, PrestacionOTPen_MPE_TO modelo)
        {
            // Only the status, effective, structuring, ruling, death and prescription dates and
            // the reference instalment values are copied. Other columns of the stored pension row
            // stay as they are. If no row exists the call does nothing, but when a row is found,
            // modelo must be non-null.
            PrestacionOTPen_MPE_TO registro = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if(registro != null)
            {
                registro.FECHASTATUS = modelo.FECHASTATUS;
                registro.FECHAEFECTIVIDAD = modelo.FECHAEFECTIVIDAD;
                registro.FECHAESTRUCTURACION = modelo.FECHAESTRUCTURACION;
                registro.FECHADICTAMEN = modelo.FECHADICTAMEN;
                registro.FECHAFALLECIMIENTO = modelo.FECHAFALLECIMIENTO;
                registro.FECHAPRESCRIPCIONOT = modelo.FECHAPRESCRIPCIONOT;
                registro.FECHASTATUSREF = modelo.FECHASTATUSREF;
                registro.VALORMESADASTATUSREF = modelo.VALORMESADASTATUSREF;
                registro.FECHAEFECTIVIDADREF = modelo.FECHAEFECTIVIDADREF;
                registro.VALORMESADAREF = modelo.VALORMESADAREF;
                registro.FECHAPRESCRIPCIONREF = modelo.FECHAPRESCRIPCIONREF;

                _contexto.SaveChanges();
            }
        }

        public List<PrestacionOTPen_MPE_TO> PrestacionOTLista(decimal codPrestacionRef)
        {
            // Finds pension cases whose CODPRESTACIONREF points at codPrestacionRef, such as links
            // written by ActualizarRadicadosRefOT with tipo "PEN". Returns an empty list when none
            // exist.
            return _contexto.PrestacionOTPen_MPE.Where(x => x.CODPRESTACIONREF == codPrestacionRef).ToList();
        }
    }
}
