/*
 * Tests the barcode readers directly, without the host. EAN128.Load parses GS1-128 application
 * identifiers. EANProdPesado splits a weighed-product EAN according to the client layout. Pack,
 * Sorter and Palete decode fields from fixed positions. Each fact builds codes from literal
 * strings and checks the parsed fields.
 */
using System;
using QuaraRel.Core.EAN.Etiqueta;
using QuaraRel.Core.EAN.Model;
using QuaraRel.Core.Etiqueta.Model;
using Xunit;

namespace Backend.Tests
{
    // 004 QuaraRel.Core: the barcode readers.
    public class CoreTests
    {
        [Fact]
        public void Ean128ParsesProductBatchExpiryAndWeight()
        {
            // After the ]C1 prefix come AI 01 (GTIN 07891234567895), AI 17 (expiry 251231,
            // returned day first as 311225), AI 10 (lot 12AB, ended by <GS>) and AI 3102 (weight
            // 001250 with two decimals, giving 12.50).
            EAN128 code = EAN128.Load("]C10107891234567895172512311012AB<GS>3102001250");

            Assert.Equal(7891234567895m, code.EAN);
            Assert.Equal("311225", code.Validade);
            Assert.Equal("12AB", code.Lote);
            Assert.Equal(12.50m, code.quantidade);

            // A lot of the full 20 characters, followed by the next AI with no separator.
            code = EAN128.Load("]C11012345678901234567890" + "17251231");
            Assert.Equal("12345678901234567890", code.Lote);
            Assert.Equal("311225", code.Validade);
        }

        [Fact]
        public void Ean128WithoutPrefixDropsSeparatorsAndRejectsUnknownAI()
        {
            // Without the prefix, the parentheses around each AI are dropped; AI 11 date 240115
            // comes back day first, as 150124.
            EAN128 code = EAN128.Load("(01)07891234567895(11)240115");
            Assert.Equal(7891234567895m, code.EAN);
            Assert.Equal("150124", code.Fabricacao);
            Assert.Equal("AB12", EAN128.Load("(01)07891234567895(10)AB12").Lote);

            // A string with neither the prefix nor parentheses yields null, while an unknown AI
            // after the prefix throws.
            Assert.Null(EAN128.Load("0789123456"));
            Assert.ThrowsAny<Exception>(() => EAN128.Load("]C1ZZ1234"));
        }

        [Fact]
        public void WeighedProductSplitsByClientLayout()
        {
            Assert.True(EANProdPesado.IsValid("2012340123456"));
            Assert.False(EANProdPesado.IsValid("7891234567895"));
            // Both a code starting 789 and an 11-digit code are rejected.
            Assert.False(EANProdPesado.IsValid("20123401234"));

            // The same kind of 13-digit code splits differently per layout. SUL reads code 123 and
            // weight 12.345 from 2012340123456. PRM reads a six-digit code, 123456, and a weight
            // of 1.234. Only bis is checked for a label type.
            EANProdPesado sul = new EANProdPesado("2012340123456", "SUL");
            Assert.Equal(123m, sul.Code);
            Assert.Equal(12.345m, sul.Weight);

            EANProdPesado bis = new EANProdPesado("2012345012345", "bis");
            Assert.Equal(1234m, bis.Code);
            Assert.Equal(12.345m, bis.Weight);
            Assert.Equal(1m, bis.TipoEtq);

            EANProdPesado prm = new EANProdPesado("2123456012345", "PRM");
            Assert.Equal(123456m, prm.Code);
            Assert.Equal(1.234m, prm.Weight);

            EANProdPesado other = new EANProdPesado("2012340012345", "XYZ");
            Assert.Equal(1234m, other.Code);
            Assert.Equal(12.345m, other.Weight);
        }

        [Fact]
        public void PackSorterAndPaleteCodesDecodeTheirFields()
        {
            // Pack reads store 12, order 3456 and pack 789 from fixed positions in the 20-digit
            // code. The same code with zeros in the store positions throws FormatException, as the
            // last assertion shows.
            Pack pack = new Pack("00012000345600000789");
            Assert.Equal(12, pack.Filial);
            Assert.Equal(3456, pack.Pedido);
            Assert.Equal(789, pack.CodPack);

            Sorter sorter = new Sorter("001200034567891234567895");
            Assert.Equal(12, sorter.Filial);
            Assert.Equal(3456, sorter.Pedido);
            Assert.Equal(7891234567895L, sorter.CodigoEAN);

            // GetPalete returns the ten digits after the ten-character PALLET0001 prefix as a
            // number.
            Assert.Equal(1234567890m, new Palete().GetPalete("PALLET0001" + "1234567890"));
            Assert.Throws<FormatException>(() => new Pack("00000000345600000789"));
        }
    }
}
