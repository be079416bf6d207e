/*
 * Turns a subtree of TreeNode objects into two outputs. The first is a BlockEntityBase hierarchy
 * whose root is appended to the caller's list. The second is a flat list of StockEntity items,
 * returned in depth-first pre-order. Each block gets a fresh GUID in Kid, and each child stores
 * its parent block's Kid in KPid, so links between blocks do not depend on node ids.
 */
using System;
using System.Collections.Generic;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;

namespace CalveTor.UI.Module.Analysis.Tree
{
    public class TreeDataHelper
    {
        /// <summary>
        /// A shared instance. The constructor stays public, so other instances can still be
        /// created.
        /// </summary>
        public static TreeDataHelper Instance = new TreeDataHelper(); //本类的实例
        
        /// <summary>
        /// Precondition: treeNode must have BrotherNodes with a ParentNode, because PBlockCode
        /// reads that parent's Id. The root block is the only block whose KPid is not set.
        /// </summary>
        public  List<StockEntity> ConvertToBlockEntityBase(TreeNode treeNode, List<BlockEntityBase> blockEntityList)
        {
            int level = 0;
            List<StockEntity> stockEntitiesLit = new List<StockEntity>();
            var rootBlock = new BlockEntityBase()
            {
                BlockCode = treeNode.Id,
                PBlockCode = treeNode.BrotherNodes.ParentNode.Id,
                Kid = Guid.NewGuid().ToString(),
                Text = treeNode.Text,
                Level = level,
            };
            blockEntityList.Add(rootBlock);
            
            StockEntity stockEntity = new StockEntity()
            {
                StockCode = treeNode.Id,
                StockName = treeNode.Text,
                CategoryCode = 1
            };
            stockEntitiesLit.Add(stockEntity);
            // Worked example: root A has children B and C, and B has child D. The result order is
            // A, B, D, C, with levels A=0, B=1, D=2 and C=1.
            AddNode(treeNode, rootBlock.Kid, level, rootBlock, stockEntitiesLit);

            return stockEntitiesLit;
        }
        
        public void AddNode(TreeNode rootNode,
            string pid,
            int level,
            BlockEntityBase blockEntity,
            List<StockEntity> stockEntitiesLit)
        {
            if (rootNode.HasChildNodes())
            {
                // The level is incremented on a local copy, so all siblings in one call share the
                // same level, one more than their parent's.
                level++;
                if (blockEntity.ChildBlockList == null)
                    blockEntity.ChildBlockList = new List<BlockEntityBase>();

                foreach (TreeNode childEntity in rootNode.ChildNodes)
                {
                    var entity = new BlockEntityBase()
                    {
                        BlockCode = childEntity.Id,
                        PBlockCode = childEntity.BrotherNodes.ParentNode.Id,
                        Kid = Guid.NewGuid().ToString(),
                        KPid = pid,
                        Text = childEntity.Text,
                        Level = level,
                    };
                    blockEntity.ChildBlockList.Add(entity);
                    StockEntity stockEntity = new StockEntity()
                    {
                        StockCode = childEntity.Id,
                        StockName = childEntity.Text,
                        CategoryCode = 1
                    };
                    stockEntitiesLit.Add(stockEntity);
                    // The recursion passes the new block's Kid as the next pid, which produces the
                    // KPid chain.
                    AddNode(childEntity, entity.Kid, level, entity, stockEntitiesLit);
                }
            }
            
        }
    }
}
