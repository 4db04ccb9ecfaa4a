using System.Linq;
using DBMDataModels;
using GenericData;
using GenericData.DataTypes;
using VELLENOCommon;
using Xunit;

namespace Enterprise.Tests
{
    public class GenericDataModelTests
    {
        [Fact]
        public void CategoriesTotalValidateAndSurviveTotalsModelSerialisation()
        {
            GenericDataCollection items = new GenericDataCollection();
            GenericDataElement card = new GenericDataElement { Category = "Card", TypeOfData = DataType.Single };
            GenericDataElement coupons = new GenericDataElement { Category = "Coupon", TypeOfData = DataType.List };
            GenericDataElement coin = new GenericDataElement { Category = "Coin", TypeOfData = DataType.Denom };
            GenericDataElement gas = new GenericDataElement { Category = "Gas", TypeOfData = DataType.Single, Active = false };
            items.Add(card); items.Add(coupons); items.Add(coin); items.Add(gas);
            ((SingleAmountData)card.Data).SingleAmount = 12.34m;
            ((ListAmountData)coupons.Data).AmountList.Add(new ListDataElement { Amount = 22.22m });
            ((ListAmountData)coupons.Data).AmountList.Add(new ListDataElement { Amount = 63.21m });
            ((DenomAmountData)coin.Data).DenomList.Add(new DenomDataElement { PieceValue = 0.25m, PieceCount = 8 });
            ((SingleAmountData)gas.Data).SingleAmount = 3.01m;
            Assert.Equal(99.77m, items.TotalAmount);
            Assert.False(items.GetHasErrors("Category", "Data"));

            gas.Category = "Card";
            Assert.Equal("Category must be unique.", card["Category"]);
            gas.Category = "";
            Assert.Equal("Category cannot be empty.", gas["Category"]);
            Assert.Equal("", card["Category"]);
            gas.Category = "Gas";
            int totalNotices = 0;
            coin.Data.PropertyChanged += (sender, e) => totalNotices += e.PropertyName == "TotalAmount" ? 1 : 0;
            ((DenomAmountData)coin.Data).DenomList[0].PieceCount = -1;
            Assert.Equal(1, totalNotices);
            Assert.Equal("Count cannot be negative.", coin["Data"]);
            Assert.True(items.GetHasErrors("Category", "Data"));
            ((DenomAmountData)coin.Data).DenomList[0].PieceCount = 8;

            string path = System.IO.Path.GetTempFileName();
            ObjectSerializer.SerializeDataContract(path, new TotalsModel { CountedGenericDataElements = items });
            TotalsModel loaded = ObjectSerializer.DeserializeDataContract<TotalsModel>(path);
            System.IO.File.Delete(path);
            Assert.Equal(99.77m, loaded.CountedGenericTotal);
            Assert.Equal(99.77m, loaded.CountedTotal);
            Assert.Equal(new[] { typeof(SingleAmountData), typeof(ListAmountData), typeof(DenomAmountData), typeof(SingleAmountData) },
                loaded.CountedGenericDataElements.Select(e => e.Data.GetType()));
            Assert.False(loaded.CountedGenericDataElements[3].Active);
        }
    }
}
