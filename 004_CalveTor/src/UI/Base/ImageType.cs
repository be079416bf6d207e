/*
 * Names the images used by the base UI controls, from edit and filter icons to buttons, arrows and
 * search.
 */
namespace CalveTor.UI.Base
{
    public enum ImageType
    {
        //修改的图片
        EditImage = 0,
        Collect = 1,
        /// <summary>
        /// Members without a value count on from the previous one, so this is 2 and UpDownArrow
        /// ends at 22. Inserting a member shifts every later value.
        /// </summary>
        FileterImage,
        CheckboxImage,

        //查看详情图片
        DetailsImage,

        //树形上面的箭头图片
        TreeArrowImage,

        //增加图片
        AddImage,
        TabImage,
        FloderImage,
        DeleteImage,
        CancelImage,
        AddCatagoryImage,
        AddCatagorySelectedImage,
        SeperateImage,

        //运行按钮图片
        ButtonRunImage,

        ExcelImage,
        HelpImage,
        ButtonImage,
        Left_Arrow_Image,
        Right_Arrow_Image,
        Search_Image,
        CommonCheckBoxImage,

        //通用上下剪头
        UpDownArrow
    }
}
