/*
 * Checks the family type picker's view model. The title and the single-item fallback both use the
 * family name without its .rfa extension, whatever its case. The first type starts selected, and
 * clearing the current item's selection keeps the last choice.
 */
using Braletor.Galrovio.UI.ViewModels;
using Xunit;

namespace SelectFamilyType.Tests
{
    public class SelectFamilyTypeTests
    {
        [Fact]
        public void FirstTypeIsSelectedAndTheLastSelectionIsKept()
        {
            var viewModel = new SelectFamilyTypeViewModel(null)
            {
                FamilyName = "Door.RFA",
                FamilyTypes = new[] { "900x2100", "1000x2100", "1200x2100" }
            };

            Assert.Equal("选择族类型 - Door", viewModel.Title);
            Assert.Equal("900x2100", viewModel.SelectedFamilyTypeName);

            viewModel.DisplayFamilyTypes[2].IsSelected = true;
            viewModel.DisplayFamilyTypes[0].IsSelected = false;
            Assert.Equal("1200x2100", viewModel.SelectedFamilyTypeName);

            // No item is selected after this, yet SelectedFamilyTypeName still reports 1200x2100.
            viewModel.DisplayFamilyTypes[2].IsSelected = false;
            Assert.Equal("1200x2100", viewModel.SelectedFamilyTypeName);
        }

        [Fact]
        public void SingleBlankTypeIsShownUnderTheFamilyName()
        {
            // A single blank type name is shown and selected under the family name instead.
            var viewModel = new SelectFamilyTypeViewModel(null)
            {
                FamilyName = "Window.rfa",
                FamilyTypes = new[] { " " }
            };

            var item = Assert.Single(viewModel.DisplayFamilyTypes);
            Assert.Equal("Window", item.Name);
            Assert.True(item.IsSelected);
            Assert.Equal("Window", viewModel.SelectedFamilyTypeName);
        }
    }
}
