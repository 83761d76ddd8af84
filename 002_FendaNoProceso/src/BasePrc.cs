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
    }
}
