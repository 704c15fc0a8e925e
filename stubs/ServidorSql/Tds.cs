// Stand-in for SQL Server (no SQL Server runs here): the part of the TDS protocol that the
// program's SqlClient speaks, without TLS. Reads the client's messages and writes the tokens of
// the answers: login acknowledgement, errors, result sets and DONE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ServidorSql
{
    internal sealed class Tds
    {
        public const byte Prelogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06;
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly Stream red;
        private readonly MemoryStream salida = new MemoryStream();

        public Tds(Stream red)
        {
            this.red = red;
        }

        /// <summary>
        /// Reads one whole message, joining its packets; null when the client has gone.
        /// </summary>
        public (byte tipo, byte[] datos)? Leer()
        {
            var datos = new MemoryStream();
            byte tipo, estado;
            do
            {
                var cabecera = new byte[8];
                if (!Completo(cabecera))
                    return null;
                tipo = cabecera[0];
                estado = cabecera[1];
                var paquete = new byte[(cabecera[2] << 8 | cabecera[3]) - 8];
                if (!Completo(paquete))
                    return null;
                datos.Write(paquete);
            } while ((estado & 0x01) == 0);
            return (tipo, datos.ToArray());
        }

        private bool Completo(byte[] bufer)
        {
            for (int leidos = 0, n; leidos < bufer.Length; leidos += n)
                if ((n = red.Read(bufer, leidos, bufer.Length - leidos)) == 0)
                    return false;
            return true;
        }

        /// <summary>
        /// Sends what was written as one tabular result message, in packets of at most 4096 bytes.
        /// </summary>
        public void Enviar()
        {
            var datos = salida.ToArray();
            salida.SetLength(0);
            int inicio = 0;
            byte numero = 1;
            do
            {
                int tamano = Math.Min(4088, datos.Length - inicio);
                bool ultimo = inicio + tamano == datos.Length;
                red.Write(new byte[] { 0x04, (byte)(ultimo ? 1 : 0), (byte)((tamano + 8) >> 8), (byte)(tamano + 8), 0, 0, numero++, 0 });
                red.Write(datos, inicio, tamano);
                inicio += tamano;
            } while (inicio < datos.Length);
            red.Flush();
        }

        public void Bytes(params byte[] bytes) => salida.Write(bytes);
        public void Corto(int valor) => Bytes((byte)valor, (byte)(valor >> 8));
        public void Entero(int valor) => Bytes(BitConverter.GetBytes(valor));
        public void Largo(long valor) => Bytes(BitConverter.GetBytes(valor));

        private void BVarchar(string texto)
        {
            Bytes((byte)texto.Length);
            Bytes(Encoding.Unicode.GetBytes(texto));
        }

        /// <summary>
        /// Answer to PRELOGIN: version, no encryption (NOT_SUP), instance option 0, no MARS.
        /// </summary>
        public void RespuestaPrelogin()
        {
            Bytes(0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF);
            Bytes(16, 0, 0, 0, 0, 0, 0x02, 0x00, 0x00);
        }

        public void CambioBaseDatos(string nueva, string anterior)
        {
            Bytes(0xE3);
            Corto(3 + 2 * (nueva.Length + anterior.Length));
            Bytes(1);
            BVarchar(nueva);
            BVarchar(anterior);
        }

        public void AceptarLogin()
        {
            Bytes(0xE3, 8, 0, 7, 5);
            Bytes(Collation);
            Bytes(0);
            const string programa = "ServidorSql";
            Bytes(0xAD);
            Corto(10 + 2 * programa.Length);
            Bytes(1, 0x74, 0x00, 0x00, 0x04);
            BVarchar(programa);
            Bytes(16, 0, 0, 0);
        }

        public void Error(int numero, string mensaje, byte clase = 16)
        {
            Bytes(0xAA);
            Corto(4 + 1 + 1 + 2 + 2 * mensaje.Length + 1 + 2 * "ServidorSql".Length + 1 + 4);
            Entero(numero);
            Bytes(1, clase);
            Corto(mensaje.Length);
            Bytes(Encoding.Unicode.GetBytes(mensaje));
            BVarchar("ServidorSql");
            Bytes(0);
            Entero(1);
        }

        /// <summary>
        /// DONE (0xFD), or DONEINPROC (0xFF) and DONEPROC (0xFE) inside a remote procedure call.
        /// </summary>
        public void Fin(ushort estado, long filas, byte token = 0xFD)
        {
            Bytes(token);
            Corto(estado | (filas >= 0 ? DoneCount : 0));
            Corto(0);
            Largo(Math.Max(filas, 0));
        }

        public void EstadoRetorno() => Bytes(0x79, 0, 0, 0, 0);

        /// <summary>
        /// A result set: column metadata, then a row token for each row. A column's type comes from
        /// its first value that is not null: integer, real, binary or else Unicode text.
        /// </summary>
        public void Resultado(string[] columnas, List<object[]> filas)
        {
            var tipos = Enumerable.Range(0, columnas.Length)
                .Select(i => filas.Select(f => f[i]).FirstOrDefault(v => v != null && v != DBNull.Value)).ToArray();
            Bytes(0x81);
            Corto(columnas.Length);
            for (int i = 0; i < columnas.Length; i++)
            {
                Entero(0);
                Corto(1);
                switch (tipos[i])
                {
                    case long _: Bytes(0x26, 8); break;
                    case double _: Bytes(0x6D, 8); break;
                    case byte[] _: Bytes(0xA5); Corto(8000); break;
                    default: Bytes(0xE7); Corto(8000); Bytes(Collation); break;
                }
                BVarchar(columnas[i]);
            }
            foreach (var fila in filas)
            {
                Bytes(0xD1);
                for (int i = 0; i < columnas.Length; i++)
                {
                    object valor = fila[i] == DBNull.Value ? null : fila[i];
                    switch (tipos[i])
                    {
                        case long _: if (valor == null) Bytes(0); else { Bytes(8); Largo((long)valor); } break;
                        case double _: if (valor == null) Bytes(0); else { Bytes(8); Bytes(BitConverter.GetBytes((double)valor)); } break;
                        default:
                            var bytes = valor == null ? null : valor as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(valor, System.Globalization.CultureInfo.InvariantCulture));
                            Corto(bytes == null ? 0xFFFF : bytes.Length);
                            if (bytes != null) Bytes(bytes);
                            break;
                    }
                }
            }
        }
    }
}
