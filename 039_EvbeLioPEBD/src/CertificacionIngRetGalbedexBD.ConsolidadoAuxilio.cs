/*
 * Builds the income and withholding certificate rows for an employee's aid benefits in one year,
 * and saves those rows and requests. CargarConsolidadoAuxilio reads two configuration keys and
 * loads liquidations for the configured collections. It joins them to the employee's benefits
 * whose state is one of the configured payment states. It can narrow the details to one
 * beneficiary and scale them by that beneficiary's share, then passes them to ConsolidarDetalles.
 * InsertarConsolidacionCertificadoIR and InsertarPeticion share the one context and save through
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using FendaNo.Modelo.PE;
namespace EvbeLio.PE.BD
{
    public partial class CertificacionIngRetGalbedexBD : BaseBD
    {
        public List<CertificadoIRGalbedex_MFM> CargarConsolidadoAuxilio(decimal codEmpleado, string vigencia, decimal? codTipoDocumentoBeneficiario = null,
            string numDocumentoBeneficiario = null)
        {
            var consolidacion = new List<CertificadoIRGalbedex_MFM>();

            string colecciones = Motor.LeerConfiguracion2("CIR_CLFCAUX", string.Empty);
            string estados = Motor.LeerConfiguracion2("CIR_ESTAUXPA", string.Empty);

            if (string.IsNullOrWhiteSpace(colecciones))
                throw new ApplicationException("Debe configurar el código de colección de factores de Auxilio 'CIR_CLFCAUX'");
            if (string.IsNullOrWhiteSpace(estados))
                throw new ApplicationException("Debe configurar los estados de pago de Auxilio 'CIR_ESTAUXPA'");
            // Entries are kept exactly as split, without trimming, so a space after a comma stays
            // part of the collection code.
            List<string> strCodigosColeccion = colecciones.Split(',').ToList();
            // Each comma-separated state must parse as a decimal: "1,2" gives [1, 2], while an
            // empty entry such as "1,,2" makes decimal.Parse throw.
            var estadosPago = estados.Split(',').Select(decimal.Parse).ToList();

            if (strCodigosColeccion.Count == 0)
                throw new ApplicationException("Debe configurar el código de colección de factores de Cesantías 'CIR_CLFCCES' - 'CIR_CLFCCESDES'");

            var queryLiquidaciones = ObtenerLiquidacionesAuxilio(strCodigosColeccion, decimal.Parse(vigencia));

            var prestacionesAuxilio = _contexto.Prestacion_MPE.Join(_contexto.Auxilio_MPE, pe => pe.CODPRESTACION, pa => pa.CODPRESTACION, (pe, pa) => new { pe, pa }).Where(pe => pe.pe.CODEMPLEADO == codEmpleado && estadosPago.Contains(pe.pa.CODESTADOPRESTACION));

            // Each benefit takes the details of the first liquidation whose CODPRESTACIONECONOMICA
            // equals its CODPRESTACION. ToList runs the query, so the later filtering works on
            // objects in memory.
            var detallesPorPrestacion = prestacionesAuxilio.Select(m => new { m.pe.CODEMPLEADO, m.pe.CODPRESTACION, DetallesLiquidacion = queryLiquidaciones.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == m.pe.CODPRESTACION).Detalles }).ToList();
            // Without a beneficiary filter, the details of all the employee's paid benefits are
            // pooled into one list.
            var detallesLiquidacion = detallesPorPrestacion.SelectMany(x => x.DetallesLiquidacion).ToList();


            if (codTipoDocumentoBeneficiario.HasValue && !string.IsNullOrWhiteSpace(numDocumentoBeneficiario))
            {
                // The first matching beneficiary record among the employee's paid benefits keeps
                // only the details of the benefit it is linked to, and its share is applied to them.
                var beneficiarioAuxilio = _contexto.AuxilioBeneficiario_MPE.Join(prestacionesAuxilio, ab => ab.CODPRESTACION, pa => pa.pe.CODPRESTACION, (ab, pa) => new { ab, pa.pe }).Where(pe => pe.ab.CODTIPODOCUMENTO == codTipoDocumentoBeneficiario && pe.ab.NUMDOCUMENTO == numDocumentoBeneficiario).Select(x => x.ab).FirstOrDefault();
                // If no beneficiary matches, the pooled list from all benefits is left as it is.
                if (beneficiarioAuxilio != null)
                    detallesLiquidacion = detallesPorPrestacion.Where(x => x.CODPRESTACION == beneficiarioAuxilio.CODPRESTACION).SelectMany(x => x.DetallesLiquidacion).ToList();
                if (beneficiarioAuxilio?.PORCENTAJEPAGO != null)
                {
                    // PORCENTAJEPAGO is a percentage. For example, 40 gives 0.4, so a detail VALOR
                    // of 1,000,000 becomes 400,000.
                    var porcentajeOriginal = beneficiarioAuxilio.PORCENTAJEPAGO.Value / 100;
                    foreach (var detallesLiquidacionInfo in detallesLiquidacion)
                    {
                        // The detail objects are changed in place, so the same objects held in
                        // detallesPorPrestacion carry the scaled values too.
                        detallesLiquidacionInfo.VALOR *= porcentajeOriginal;
                    }
                }
            }
            consolidacion.AddRange(ConsolidarDetalles(detallesLiquidacion,
                    codEmpleado,
                    vigencia,
                    EnumFuenteConsolidacion.FondoNacionalAhorro,
                    false,
                    false,
                    false));

            return consolidacion;
        }

        private List<string> ObtenerConceptosPorQuery(string query)
        {
            var conceptos = new List<string>();
            // A blank query returns an empty list without opening a connection.
            if (string.IsNullOrWhiteSpace(query))
                return conceptos;

            try
            {
                using (var cnx = Motor.CrearConnection())
                {
                    cnx.Open();

                    using (var cmd = Motor.CrearCommand(cnx))
                    {
                        cmd.CommandText = query;

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Rows whose first column is NULL are skipped. Non-null values are
                                // read with GetString, so that column must hold text.
                                if (!reader.IsDBNull(0))
                                {
                                    conceptos.Add(reader.GetString(0));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The caught exception is replaced by a new Exception that keeps only the original
                // message text.
                throw new Exception("Error obteniendo conceptos por queries: " + ex.Message);
            }

            return conceptos;
        }

        public void InsertarConsolidacionCertificadoIR(List<CertificadoIRGalbedex_MFM> consolidacion, decimal codEmpleado, string vigencia)
        {
            // EliminarConsolidado is called with the same employee and year before anything is
            // added. An empty list therefore still reaches SaveChanges.
            EliminarConsolidado(codEmpleado, vigencia);
            if (consolidacion.Any()) _contexto.CertificadoIRGalbedex_MFM.AddRange(consolidacion);
            _contexto.SaveChanges();
        }

        public decimal InsertarPeticion(Peticion_MPE peticion)
        {
            // The key comes from the global "Peticion" sequence and is set before Add, so the
            // value returned is the key that was saved.
            peticion.CODPETICION = Convert.ToDecimal(Motor.ValorSecuenciaGlobal("Peticion"));
            _contexto.Peticion_MPE.Add(peticion);
            _contexto.SaveChanges();
            return peticion.CODPETICION;
        }
    }
}
