/*
 * Reads connection and entity records through an HGContexto built from the Motor given to the
 * constructor. The context is created on first use and reused for the life of the instance. The
 * code lookups match CODCONEXION ignoring case and return null when nothing matches.
 */
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD.Contexto;

namespace EVROLIN.HG.BD
{
    public class ConexionBD : BaseBD
    {
        
        HGContexto _HGContexto { get; set; }
        /// <summary>
        /// Creates the context lazily, so building a ConexionBD doesn't open it.
        /// </summary>
        private HGContexto HGContexto
        {
            get
            {
                if (_HGContexto == null)
                    _HGContexto = new HGContexto(Motor);

                return _HGContexto;
            }
        }

        public ConexionBD(Motor MotorBD) : base(MotorBD)
        {
        }

        public ConexionEntidad_MTH Seleccionar(string CodConexion)
        {
            return HGContexto.ConexionEntidad_MTH.
                FirstOrDefault(x => string.Compare(x.CODCONEXION, CodConexion, true) == 0);
        }

        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            Conexion_MH conexion = HGContexto.Conexion_MH.
                FirstOrDefault(x => string.Compare(x.CODCONEXION, codConexion, true) == 0);
            return conexion;
        }

        /// <summary>
        /// Pairs each Entidad_MH with the Conexion_MH sharing its CODCONEXION and keeps only
        /// entities whose USARAPI is "S". It returns the first such connection, or null if none.
        /// </summary>
        public Conexion_MH SeleccionarConexionApi()
        {
            DbSet<Entidad_MH> context1 = HGContexto.Entidad_MH;
            DbSet<Conexion_MH> context2 = HGContexto.Conexion_MH;
            var entidad = context1.Join(context2, (e => e.CODCONEXION), (c => c.CODCONEXION),
                (e, c) => new
                {
                    e = e,
                    c = c
                }).Where(h =>  h.e.USARAPI == "S").Select(h => h.c).FirstOrDefault();
            return entidad;
        }

        public List<Entidad_MH> SeleccionarEntidadLista()
        {
            // Loads every entity row into memory.
            return HGContexto.Entidad_MH.ToList();
        }

    }
}
