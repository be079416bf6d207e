/*
 * Two abstract bases give derived view models the shared AllAssociationViewModel through Datas;
 * the first also passes an IPageChange to ViewContentBase.
 */
using WordVstoTest.Unities;
using WordVstoTest.WordVsto;

namespace WordVstoTest.ViewModels
{
    public abstract class UseAssociationViewModelBase : ViewContentBase
    {
        public AllAssociationViewModel Datas { get; set; }

        public UseAssociationViewModelBase(AllAssociationViewModel data, IPageChange pageChange) : base(pageChange)
        {
            Datas = data;
        }
    }

    public abstract class OnlyUseAssociationViewModelBase
    {
        public AllAssociationViewModel Datas { get; set; }

        public OnlyUseAssociationViewModelBase(AllAssociationViewModel data)
        {
            Datas = data;
        }
    }
}
