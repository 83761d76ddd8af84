/*
 * Handles the payment side of economic benefits through the shared `_contexto`. It picks the
 * least-loaded active user for assignment with raw SQL, sets a benefit's payment schedule and
 * replaces its discounts, records payment responses and reported values, and finds a benefit by
 * document and schedule code. Both user searches check the column name before putting it into the
 * query text. Update methods load one row, change its tracked properties and call `SaveChanges`,
 * and they do nothing when no row is found.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text.RegularExpressions;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Returns the active user whose roles grant the given permission on the object, with the
        /// object compared in upper case. Among those users it picks the one with the fewest
        /// benefits in the listed states, or null if none qualify. The LEFT JOINs keep users with
        /// no assignments, and the CASE counts only matched benefits. Example: A has 3 and B has 0,
        /// so the rows sort B, A and B is returned. Ties follow whatever order the database gives.
        /// </summary>
        public string BuscarUsuarioAsignar2(string objeto, string permiso, List<decimal> estadosValidos, string campoUsuario)
        {
            // `campoUsuario` becomes a column name of PRESTACIONASIGNACION_TPE inside the SQL
            // text, so it is checked first, and an invalid name throws before any query runs.
            ValidarIdentificador(campoUsuario);
            string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PE.CODPRESTACIONECONOMICA IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("AO.OBJETO") + " = " + Motor.Sql.Upper(Motor.Sql.Cadena(objeto)) + @"
                        AND AO.PERMISO = " + Motor.Sql.Cadena(permiso) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PRESTACIONASIGNACION_TPE PA ON PA." + campoUsuario+" = RU.USUARIO"+ @"
                    LEFT JOIN PRESTACIONECONOMICA_TPE PE ON PA.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA AND PE.CODESTADOPRESTACION IN ("+string.Join(",", estadosValidos)+")" + @"
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            // `FirstOrDefault` takes the first row of the result ordered by CANTIDAD, which is the
            // lowest count.
            return _contexto.Database.SqlQuery<string>(sql).FirstOrDefault();
        }
        
        /// <summary>
        /// Works like `BuscarUsuarioAsignar2`, but candidates are the active users holding the
        /// given role in ROLUSUARIO_TFM. Their benefits are matched directly on the
        /// PRESTACIONECONOMICA_TPE column named by `campoUsuario`, with no assignment table in
        /// between.
        /// </summary>
        public string BuscarUsuarioGalbedexAsignar(string rol, List<decimal> estadosValidos, string campoUsuario)
        {
            ValidarIdentificador(campoUsuario);
            string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PE.CODPRESTACIONECONOMICA IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ROLUSUARIO_TFM RU
                        INNER JOIN USUARIO_TFM U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("RU.ROL") + " = " + Motor.Sql.Upper(Motor.Sql.Cadena(rol)) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PRESTACIONECONOMICA_TPE PE
                    ON PE." + campoUsuario + @" = RU.USUARIO
                    AND PE.CODESTADOPRESTACION IN ("+string.Join(",", estadosValidos)+@")
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            return _contexto.Database.SqlQuery<string>(sql).FirstOrDefault();
        }

        /// <summary>
        /// Accepts only a letter or underscore followed by letters, digits or underscores. For
        /// example "USUARIOPAGO" passes, while "PE.USUARIO", "A B" and null throw
        /// `ArgumentException`.
        /// </summary>
        private static void ValidarIdentificador(string campo)
        {
            if (campo == null || !Regex.IsMatch(campo, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Nombre de campo no válido", nameof(campo));
        }

        /// <summary>
        /// Actualiza la información del cronograma de la prestación económica y actualiza los descuentos
        /// </summary>
        public void ActualizarAsignacionCronograma(decimal codPrestacionEconomica, string codCronogramaTexto, decimal valorGalbedex, string codigosAplicadosCadena, List<PrestacionDescuentoGALBEDEX_MPE> prestacionDescuentoGALBEDEXLista)
        {
            var pre = new
            {
                codPrestacionEconomica = codPrestacionEconomica
            };
            // If the benefit does not exist, neither it nor its discounts are touched.
            PrestacionEconomica_MPE datos = Seleccionar(pre.codPrestacionEconomica);
            if (datos != null)
            {
                datos.APLICOCRONOGRAMA = "S";
                datos.CODCRONOGRAMA = codCronogramaTexto;
                // State 40 is the one `ActualizarRespuestaPago` demands before it accepts state 41
                // when the PAGPREVALEST check is on.
                datos.CODESTADOPRESTACION = 40;
                datos.FECHAESTADO = DateTime.Now;
                datos.VALORFOMAG = valorGalbedex;
                // Clears any earlier payment response, so the new schedule starts without one.
                datos.RESPUESTAPAGO = null;
                datos.CODIGOSAPLICADOS = codigosAplicadosCadena;
                
                // The benefit is saved on its own before the discount work, so a later failure
                // still leaves the new schedule and state stored.
                _contexto.SaveChanges();

                // Existing discounts are deleted and then replaced by the given list, so the
                // stored set ends up equal to the list. A null or empty list leaves the benefit
                // with no discounts.
                var listaBorrar = _contexto.PrestacionDescuentoGALBEDEX_MPE.Where(x => x.CODPRESTACIONECONOMICA == pre.codPrestacionEconomica).ToList();
                if (listaBorrar != null && listaBorrar.Any())
                {
                    _contexto.PrestacionDescuentoGALBEDEX_MPE.RemoveRange(listaBorrar);
                    _contexto.SaveChanges();
                }

                if (prestacionDescuentoGALBEDEXLista != null && prestacionDescuentoGALBEDEXLista.Any())
                {
                    // Stamps the benefit code on the caller's own objects, so callers need not set
                    // it.
                    foreach (var pd in prestacionDescuentoGALBEDEXLista)
                        pd.CODPRESTACIONECONOMICA = pre.codPrestacionEconomica;
                    _contexto.PrestacionDescuentoGALBEDEX_MPE.AddRange(prestacionDescuentoGALBEDEXLista);
                    _contexto.SaveChanges();
                }
            }
        }

        /// <summary>
        /// `respuesta` is always written, even when null. State and its timestamp change only when
        /// `codEstado` is given, and `FECHAPAGO` changes only when `fechaPago` is given.
        /// </summary>
        public void ActualizarRespuestaPago(decimal codPrestacionEconomica, string respuesta, decimal? codEstado, DateTime? fechaPago = null)
        {
            PrestacionEconomica_MPE datos = Seleccionar(codPrestacionEconomica);
            if(datos != null)
            {
                var conf = SeleccionarAlias("PREECOCONF", "PAGPREVALEST");
                // A missing PREECOCONF/PAGPREVALEST row, or any CODSALIDA other than "S", turns
                // the state check off.
                bool reporarPagoOk = (conf?.CODSALIDA ?? "N") == "S";

                // With the check on, state 41 can only be set on a benefit currently in state 40.
                // Example: current state 40 passes, while current state 30 throws and nothing is
                // saved. Other target states are never checked.
                if (reporarPagoOk && codEstado.HasValue && codEstado.Value == 41 && datos.CODESTADOPRESTACION != 40)
                    throw new ApplicationException("No se puede reportar una prestación que no se encuentre 'En Cronograma de Pago'");

                datos.RESPUESTAPAGO = respuesta;
                if (codEstado.HasValue)
                {
                    datos.CODESTADOPRESTACION = (decimal)codEstado;
                    datos.FECHAESTADO = DateTime.Now;
                }
                if (fechaPago.HasValue)
                    datos.FECHAPAGO = fechaPago;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Overwrites `VALORREPORTADO` and saves at once, doing nothing when the benefit is absent.
        /// </summary>
        public void ActualizarValorReportado(decimal codPrestacionEconomica, decimal valorReportado)
        {
            PrestacionEconomica_MPE datos = Seleccionar(codPrestacionEconomica);
            if (datos != null)
            {
                datos.VALORREPORTADO = valorReportado;
               
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Mirrors `ActualizarRespuestaPago` for the first `BeneficiarioEducacion` row with this
        /// code, but without any state change or configuration check.
        /// </summary>
        public void ActualizarRespuestaPagoBeneficiario(decimal codBeneficiarioSolicitud, string respuesta, DateTime? fechaPago = null)
        {
            var pre = new
            {
                codBeneficiarioSolicitud = codBeneficiarioSolicitud
            };

            var datos = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == pre.codBeneficiarioSolicitud);
            if (datos != null)
            {
                
                datos.RESPUESTAPAGO = respuesta;
                if (fechaPago.HasValue)
                    datos.FECHAPAGO = fechaPago;
                _contexto.SaveChanges();
            }
        }
        /// <summary>
        /// Overwrites the reported value on the first matching `BeneficiarioEducacion` row, and
        /// does nothing if none exists.
        /// </summary>
        public void ActualizarValorReportadoBeneficiario(decimal codBeneficiarioSolicitud, decimal valorReportado)
        {
            var pre = new
            {
                codBeneficiarioSolicitud = codBeneficiarioSolicitud
            };

            var datos = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == pre.codBeneficiarioSolicitud);
            if (datos != null)
            {
                datos.VALORREPORTADO = valorReportado;

                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Both lookups also require `CODCRONOGRAMA` to equal `codCronogramaTexto`. Type 5 benefits
        /// are matched on the document in `PrestacionInformacion_MPE`, and all other types on the
        /// document in `BeneficiarioEducacion`. Returns null when neither matches.
        /// </summary>
        public PrestacionEconomica_MPE BuscarPrestacionXDocumento(string numeroDocumento, string codCronogramaTexto)
        {
            PrestacionEconomica_MPE datos = null;

            var query = _contexto.PrestacionEconomica_MPE.Join(_contexto.PrestacionInformacion_MPE, o => o.CODPRESTACIONECONOMICA, i => i.CODPRESTACIONECONOMICA, (pe,pi) => new
            {
                pe,
                pi
            }).Where(x => x.pe.CODTIPOPRESTACION==5 && x.pi.NUMDOCUMENTO == numeroDocumento && x.pe.CODCRONOGRAMA == codCronogramaTexto).Select(x=>x.pe);

            datos = query.FirstOrDefault();
            // The second query runs only when the first found nothing, so a type 5 match always
            // wins over another type with the same document and schedule.
            if (datos == null)
            {
                var query2 = _contexto.PrestacionEconomica_MPE.Join(_contexto.BeneficiarioEducacion, o => o.CODPRESTACIONECONOMICA, i => i.CODPRESTACIONECONOMICA, (pe, bs) => new
                {
                    pe,
                    bs
                }).Where(x => x.pe.CODTIPOPRESTACION != 5 && x.bs.NUMDOCUMENTO == numeroDocumento && x.pe.CODCRONOGRAMA == codCronogramaTexto).Select(x => x.pe);

                datos = query2.FirstOrDefault();
            }
            return datos;
        }
    }
}
