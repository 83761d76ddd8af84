/*
 * Reads certificate request records and connection and entity lists through the PE context taken
 * from the Motor. Both CargarPeticiones overloads filter Peticion_MPE by a report code read from
 * configuration, the second also by user; they map matches to PeticionArchivoCertCes_M and sort
 * them newest first. CargarConexiones and CargarEntidades read the connection and entity tables.
 */
namespace FendaNo.BD.FM
{
    using FendaNo.BD.Contexto;
    using FendaNo.Modelo;
    using FendaNo.Modelo.FM;
    using FendaNo.Modelo.PE;
    using Microsoft.EntityFrameworkCore;
    using System.Collections.Generic;
    using System.Linq;

    public class CertCesantiaseInteresesBD : BaseBD
    {
        /// <summary>
        /// Set once in the constructor; every query in this class runs against it.
        /// </summary>
        private PEContexto _contexto;

        public CertCesantiaseInteresesBD(Motor motor): base(motor)
        {
            this._contexto = motor.PEContexto;
        }

        public List<PeticionArchivoCertCes_M> CargarPeticiones()
        {
            // decimal.Parse throws FormatException when the string returned for CCI_CODREP is not
            // a number, so no query runs.
            decimal codigoReporte = decimal.Parse(this.Motor.LeerConfiguracion2("CCI_CODREP", "10653"));
            var source = from x in this._contexto.Peticion_MPE.AsNoTracking() where x.CODREPORTE == codigoReporte select x;
            // ToList executes the query against the database; the mapping and sorting below run in
            // memory.
            List<Peticion_MPE> list = source.Select(x => x).ToList();

            List<PeticionArchivoCertCes_M> toList = (from x in list select new PeticionArchivoCertCes_M
            {
                CodPeticion = x.CODPETICION,
                FechaIni = x.FECHAINI,
                Peticion = x.PETICION,
                Estado = x.ESTADO,
                EstadoDescripcion = x.ESTADODESCRIPCION,
                CodConexion = x.CODCONEXION
            }).ToList<PeticionArchivoCertCes_M>();
            // The sort is by FechaIni descending, so the most recent request comes first; LINQ's
            // OrderBy is stable, so equal dates keep the database order.
            return (from x in toList
                    orderby x.FechaIni descending
                    select x).ToList<PeticionArchivoCertCes_M>();
        }

        public List<PeticionArchivoCertCes_M> CargarPeticiones(decimal codEmpleado)
        {
            decimal codigoReporte = decimal.Parse(this.Motor.LeerConfiguracion2("CCI_CODREP", "10653"));
            // USUARIO is compared as text, so the decimal's scale matters: 1234m gives "1234",
            // while 1234.0m gives "1234.0" and matches nothing stored as "1234".
            var source = from x in this._contexto.Peticion_MPE.AsNoTracking()
                         where ((x.CODREPORTE == codigoReporte) && (x.USUARIO == codEmpleado.ToString()))
                         select x;
            List<Peticion_MPE> list = source.Select(x => x).ToList();
            List<PeticionArchivoCertCes_M> toList = (from x in list
                                                     select new PeticionArchivoCertCes_M
                                                     {
                                                         CodPeticion = x.CODPETICION,
                                                         FechaIni = x.FECHAINI,
                                                         Peticion = x.PETICION,
                                                         Estado = x.ESTADO,
                                                         EstadoDescripcion = x.ESTADODESCRIPCION,
                                                         CodConexion = x.CODCONEXION
                                                     }).ToList<PeticionArchivoCertCes_M>();
            return (from x in toList orderby x.FechaIni descending select x).ToList<PeticionArchivoCertCes_M>();
        }

        public List<Conexion_MH> CargarConexiones()
        {
            // As an inner join, this drops connections with no entity and repeats a connection
            // once per matching entity whose USARAPI is not "S".
            var source = from cn in this._contexto.Conexion_MH
                         join e in this._contexto.Entidad_MH
                         on cn.CODCONEXION equals e.CODCONEXION
                         where (e.USARAPI != "S")
                         select cn;
            return source.ToList<Conexion_MH>();
        }

        public List<Entidad_MH> CargarEntidades()
        {
            // Loads the entire table with no filter.
            return this._contexto.Entidad_MH.ToList<Entidad_MH>();
        }
    }
}
