/*
 * Reads the InformacionEmbargos rows for one document number through a DALCore procedure call and
 * returns them as a list.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using System.Xml.Serialization;
using FendaNo.Modelo;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using FendaNo.Modelo.FM;
using FendaNo.Comun;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD 
    {
       

        public async Task<List<InformacionEmbargos>> ObtenerEmbargosXNumDocumento(string numDocumento) 
        {
            // The procedure name is the Constantes.PAQUETE prefix joined to the package path, and
            // the document number goes in as one VarChar parameter.
            var embargos_ = DALCore.Listar(string.Concat(Constantes.PAQUETE, "PKG_NOMINA.USP_OBTENER_EMBARGOS_XNUMDOCUMENTO"), Comun.Convercion.ConvertirElementoaTipoBD(numDocumento, DALCore.DataType.VarChar));
            // Reading Result blocks the calling thread until the listing completes.
            return embargos_.Result.ToList();
        }
        
    }
}
