/*
 * Reads report requests for certificates of income and retention from one of two databases, picked
 * by the caller's enum value, and returns them as view models, newest first. It also lists
 * connections and entities, and fetches the stored files of chosen requests over a connection
 * string the caller supplies. The constructor takes both contexts from the Motor. CargarPeticiones
 * reads the report code through the Motor, or, for the pensionado database, through
 * LeerConfiguracionPensionado. CargarPeticionesArchivo opens and disposes its own context instead
 * of using either field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.FM;
using FendaNo.BD.Contexto;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// Base de datos del certificado de ingreso y retención
    /// </summary>
    public class CertificadoIngRetBD : BaseBD
    {
        /// <summary>
        /// Both contexts are taken from the Motor given to the constructor, and this class never
        /// disposes them.
        /// </summary>
        private PEContexto _contexto;

        private PensionadoContexto _pensionadoContexto;
        public CertificadoIngRetBD(Motor motor) : base(motor)
        {
            this._contexto = motor.PEContexto;
            this._pensionadoContexto = motor.PensionadoContexto;
        }

        /// <summary>
        /// Carga las peticiones
        /// </summary>
        /// <returns>Un listado de peticiones</returns>
        public List<PeticionArchivoCert_M> CargarPeticiones(EnumTipoContextoCertIngRet tipoContexto)
        {
            // "10650" is the fallback handed to LeerConfiguracion2. decimal.Parse throws
            // FormatException if the returned text is not a number.
            decimal codigoReporte = decimal.Parse(this.Motor.LeerConfiguracion2("CIR_CODREP", "10650"));
            List<Peticion_MPE> peticiones = new List<Peticion_MPE>();
            switch (tipoContexto)
            {
                case EnumTipoContextoCertIngRet.SED:
                    // Requests whose CODMODULO is "EL" are left out. The filter runs in the query
                    // before the rows are materialized.
                    peticiones = _contexto.Peticion_MPE.Where(x => x.CODREPORTE == codigoReporte
                                                                   && x.CODMODULO != "EL")
                        .ToList();
                    break;
                case EnumTipoContextoCertIngRet.NominaPensionado:
                    // The code read above is replaced here by the value from the pensionado
                    // database's own Configuracion2_MH table, so each database can set it
                    // separately.
                    codigoReporte = decimal.Parse(LeerConfiguracionPensionado("CIR_CODREP", "10650"));
                    peticiones = _pensionadoContexto.Peticion_MPE.Where(x => x.CODREPORTE == codigoReporte
                                                                             && x.CODMODULO != "EL")
                        .ToList();
                    break;
                default:
                    // Any enum value other than the two handled cases throws instead of returning
                    // an empty list.
                    throw new ArgumentOutOfRangeException(nameof(tipoContexto), tipoContexto, null);
            }
            
            // Mapping and sorting happen in memory on the loaded rows. No matching rows gives an
            // empty list.
            var respuesta = peticiones.Select(x => new PeticionArchivoCert_M()
            {
                CodPeticion = x.CODPETICION,
                FechaIni = x.FECHAINI,
                Peticion = x.PETICION,
                Estado = x.ESTADO,
                EstadoDescripcion = x.ESTADODESCRIPCION,
                CodConexion = x.CODCONEXION
            }).OrderByDescending(x => x.FechaIni).ToList();

            return respuesta;
        }

        /// <summary>
        /// Returns valorDefecto when no row has that code, or when its CONFIGURACION is null, empty
        /// or whitespace. For example, a stored "  " yields "10650".
        /// </summary>
        private string LeerConfiguracionPensionado(string codConfiguracion, string valorDefecto)
        {
            var confgiguracion_MH = this._pensionadoContexto.Configuracion2_MH.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion);
            if (confgiguracion_MH == null || string.IsNullOrWhiteSpace(confgiguracion_MH.CONFIGURACION)) return valorDefecto;
            return confgiguracion_MH.CONFIGURACION;
        }

        public List<Conexion_MH> CargarConexiones()
        {
            // The inner join on CODCONEXION keeps only connections that have an entity whose
            // USARAPI is not "S". A connection joined to several such entities is returned once
            // per entity.
            var conexiones = _contexto.Conexion_MH.Join(_contexto.Entidad_MH, cn => cn.CODCONEXION, e => e.CODCONEXION, (cn, e) => new { cn, e })
              .Where(h => h.e.USARAPI != "S").Select(h => h.cn);

            return conexiones.ToList();
        }

        public List<Entidad_MH> CargarEntidades()
        {
            var entidades = _contexto.Entidad_MH.ToList();

            return entidades;
        }
        /// <summary>
        /// The stored files (PETICIONARCHIVO_TH) of these requests, read on the given entity's connection string.
        /// </summary>
        public List<PeticionArchivo_M> CargarPeticionesArchivo(List<decimal> peticiones, string cadenaConexion)
        {
            using PEContexto contexto = new PEContexto(this.Motor, cadenaConexion);
            // peticiones.Contains becomes a membership test in the query, so an empty list returns
            // no rows. The join yields one row per stored file, so a request with several files
            // repeats and a request with none is absent. ToList runs before the using declaration
            // disposes the context.
            return (from a in contexto.PeticionArchivo_MPE.AsNoTracking()
                    join p in contexto.Peticion_MPE.AsNoTracking() on a.CODPETICION equals p.CODPETICION
                    where peticiones.Contains(a.CODPETICION)
                    select new PeticionArchivo_M
                    {
                        CODPETICION = a.CODPETICION,
                        PETICION = p.PETICION,
                        FORMATO = a.FORMATO,
                        ARCHIVOBYTE = a.ARCHIVO,
                        ESTADO = p.ESTADO
                    }).ToList();
        }
    }
}
