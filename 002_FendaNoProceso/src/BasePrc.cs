using FendaNo.BD;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso
{
    /// <summary>
    /// Clase base de los procesos: guarda el motor que los procesos pasan a sus clases BD,
    /// y las consultas de entidades que los procesos piden sin nombrar su clase BD
    /// (las mismas de PrestacionEconomicaBD, sobre PEContexto).
    /// </summary>
    public class BasePrc
    {
        protected Motor Motor { get; }

        public BasePrc(Motor motor)
        {
            this.Motor = motor;
        }

        /// <summary>
        /// Lista de entidades (Entidad_MH).
        /// </summary>
        public async Task<List<Entidad_MH>> SeleccionarEntidadListaAsync()
        {
            return await Motor.PEContexto.Entidad_MH.ToListAsync();
        }

        /// <summary>
        /// Primera entidad marcada para usar el API (USARAPI = "S"), o null.
        /// </summary>
        public async Task<Entidad_MH> SeleccionarEntidadQueUsaAPI()
        {
            return await Motor.PEContexto.Entidad_MH.FirstOrDefaultAsync(x => x.USARAPI == "S");
        }

        /// <summary>
        /// Nombre extendido de la ciudad (CIUDADEXT de CiudadColombia_VPP: "ciudad / departamento"), o null.
        /// </summary>
        public string SeleccionarCiudadExtPorCodigo(decimal codCiudad)
        {
            return Motor.PEContexto.CiudadColombia_VPP.Where(x => x.CODCIUDAD == codCiudad).Select(x => x.CIUDADEXT).FirstOrDefault();
        }

        /// <summary>
        /// Nombre del banco (BANCO de la base de la entidad), o null.
        /// </summary>
        public string SeleccionarBancoPorCodigo(decimal codBanco, string cadenaConexionParticular)
        {
            using (var contexto = new FendaNo.BD.Contexto.PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                return contexto.Banco_MH.Where(x => x.CODBANCO == codBanco).Select(x => x.BANCO).FirstOrDefault();
            }
        }

        /// <summary>
        /// Nombre del tipo de cuenta (CUENTATIPO), o null.
        /// </summary>
        public string SeleccionarCuentaTipoPorCodigo(string codCuentaTipo)
        {
            return Motor.PEContexto.CuentaTipo_MPP.Where(x => x.CODCUENTATIPO == codCuentaTipo).Select(x => x.CUENTATIPO).FirstOrDefault();
        }

        /// <summary>
        /// Liquidación de la prestación: sus factores (PRESTACIONLIQUIDACIONDET) con el nombre del factor y del tercero.
        /// </summary>
        public List<LiquidacionPensionViewModel> ObtenerLiquidacion(decimal codPrestacion)
        {
            var lista = (from l in Motor.PEContexto.PrestacionLiquidacionDet_MPE
                         from f in Motor.PEContexto.PrestacionFactor_MPE.Where(x => x.CODFACTOR == l.CODFACTOR).DefaultIfEmpty()
                         where l.CODPRESTACION == codPrestacion
                         select new LiquidacionPensionViewModel
                         {
                             CodPrestacion = l.CODPRESTACION,
                             CodFactor = l.CODFACTOR,
                             Factor = f.FACTOR,
                             Valor = l.VALOR,
                             CodTercero = l.CODTERCERO
                         }).ToList();
            var codTerceros = lista.Where(x => x.CodTercero.HasValue).Select(x => x.CodTercero.Value).Distinct().ToList();
            var terceros = Motor.FMContexto.Terceros_MFM.Where(x => codTerceros.Contains(x.CODTERCERO)).ToList();
            lista.ForEach(x => x.Tercero = terceros.FirstOrDefault(t => t.CODTERCERO == x.CodTercero)?.TERCERO);
            return lista;
        }
    }
}
