/*
 * Drives save and delete paths against persisted state: a custom indicator through
 * CollectIndicator.Intance, the parameter grid's binding list, an old block template list file
 * through UserTemplate.Instance, and the template copy dialog's saved folder. Tests that touch a
 * file or a saved setting record what they found and put it back in a finally block.
 * UserTemplate.Instance is disposed after each write of the list file and before reading it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using CalveTor.UI.Module.IndexMgr.form;
using EmCore.Utils;
using Xunit;

public class IndicatorManagerSaveTests
{
    [Fact]
    public void CustomIndicatorSavedAsTheManagerDoesIsFoundAndThenDeleted()
    {
        // The random suffix gives a name that has not been saved before, so the first existence
        // check must be false.
        string name = "自定义" + Guid.NewGuid().ToString("N").Substring(0, 6);
        var custom = new CustomIndicatorEntity
        {
            IndicatorCode = "C" + Guid.NewGuid().ToString("N").Substring(0, 8),
            IndicatorName = name,
            DefaultValue = "{A}*2",
            DataType = DataType.DT_Double,
            IndicatorList = new List<IndicatorEntity> { new IndicatorEntity { NO = "{A}", IndDataType = DataType.DT_Double } }
        };
        var indicator = new IndicatorEntity();
        // CopyFromDefine fills the entity from the custom indicator. The test later reads the
        // formula back through saved.CustomIndicator and expects IndDataType to be double.
        indicator.CopyFromDefine(custom);
        indicator.CustomerIndicatorDesc = "两倍";
        string dup;
        // Null is passed as the indicator type. The out value receives the group holding the name,
        // which must be CustomerIndicator_Id as a string once the indicator is added.
        Assert.False(CollectIndicator.Intance.IsCustomerIndicatorExist(BrowserType.STOCK, null, name, out dup));
        CollectIndicator.Intance.AddCustomerIndicator(BrowserType.STOCK, CollectIndicatorConst.CustomerIndicator_Id.ToString(), name, indicator);

        Assert.True(CollectIndicator.Intance.IsCustomerIndicatorExist(BrowserType.STOCK, null, name, out dup));
        Assert.Equal(CollectIndicatorConst.CustomerIndicator_Id.ToString(), dup);
        // The overload taking an indicator type returns the item whose Dict is keyed by indicator
        // name.
        CollectIndicatorItem item = CollectIndicator.Intance.IsCustomerIndicatorExist(BrowserType.STOCK, CollectIndicator.IndicatorType.CustomerIndicator, name);
        var saved = (IndicatorEntity)item.Dict[name];
        Assert.Equal("{A}*2", saved.CustomIndicator.DefaultValue);
        Assert.Equal(DataType.DT_Double, saved.IndDataType);

        // DeleteItem returns the codes it removed; here the single code must be the custom
        // indicator's, and the name must no longer exist afterwards.
        List<string> codes = CollectIndicator.Intance.DeleteItem(BrowserType.STOCK, 1, CollectIndicatorConst.CustomerIndicator_Id.ToString(), name);
        Assert.Equal(custom.IndicatorCode, Assert.Single(codes));
        Assert.False(CollectIndicator.Intance.IsCustomerIndicatorExist(BrowserType.STOCK, null, name, out dup));
    }

    [Fact]
    public void ParameterGridDropsACancelledNewRowAndListsEachRowsParameter()
    {
        // After AddNew and CancelEdit, only the row added first may remain at index 0, and
        // GetBaseObjectList must return that row's SqlParameter instance.
        var rows = new GridParameterObjs();
        var kept = new GridParameterObj { SqlParameter = new ParamterObject { Name = "N" } };
        rows.Add(kept);
        // The grid's new row is cancelled before it was ever committed.
        ((GridParameterObj)rows.AddNew()).CancelEdit();
        Assert.Same(kept, rows[0]);
        Assert.Equal(1, rows.Count);
        Assert.Same(kept.SqlParameter, Assert.Single(rows.GetBaseObjectList()));
    }

    [Fact]
    public void DeletingAnOldBlockTemplateTakesItOutOfTheBlockListOnDisk()
    {
        string path = PathUtility.OldBlockTemplatePath;
        Directory.CreateDirectory(PathUtility.OldBlockTemplateDirectory);
        string old = File.Exists(path) ? File.ReadAllText(path) : null;
        // The list holds two modules; deleting 甲 by name must leave only 乙, with its data
        // attribute read back as OldCodeFile.
        File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<AnalysisModules>\r\n<BlockModules>\r\n"
            + "<Module name=\"甲\" isnew=\"False\" id=\"a\" path=\"a.dat\" data=\"a.code\"/>\r\n"
            + "<Module name=\"乙\" isnew=\"False\" id=\"b\" path=\"b.dat\" data=\"b.code\"/>\r\n</BlockModules>\r\n</AnalysisModules>");
        UserTemplate.Instance.Dispose();
        try
        {
            UserTemplate.Instance.BatchDeleteTemplate(BrowserType.Block, new List<string> { "甲" });
            UserTemplate.Instance.Dispose();
            Template left = Assert.Single(UserTemplate.Instance.GetOldTemplates(true)[BrowserType.Block]);
            Assert.Equal("乙", left.Name);
            Assert.Equal("b.code", left.OldCodeFile);
        }
        finally
        {
            // Restores the earlier file, or deletes it if there was none, then disposes the
            // singleton again.
            if (old == null) File.Delete(path); else File.WriteAllText(path, old);
            UserTemplate.Instance.Dispose();
        }
    }

    [Fact]
    public void OpeningTheTemplateCopyDialogKeepsTheFilesInItsSavedFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "copy" + Guid.NewGuid().ToString("N").Substring(0, 6));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "mine.txt"), "x");
        // The copy folder setting is pointed at a temp folder holding one file and restored in
        // finally. Creating and disposing the dialog must leave that file in place.
        string old = SerializeFormatHelper.GetInfo("systemplatecopyfolder");
        SerializeFormatHelper.SaveInfo("systemplatecopyfolder", folder);
        try { new FileCopyForm().Dispose(); }
        finally { SerializeFormatHelper.SaveInfo("systemplatecopyfolder", old); }
        Assert.True(File.Exists(Path.Combine(folder, "mine.txt")));
        Directory.Delete(folder, true);
    }
}
