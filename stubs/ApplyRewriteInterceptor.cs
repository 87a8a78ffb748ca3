// Stand-in for the APPLY joins that SQL Server runs and SQLite's EF6 provider refuses ("APPLY joins
// are not supported"). An EF6 command-tree interceptor (registered in Web.config) rewrites an APPLY
// whose right side is a one-row subquery (Limit 1), as EF6 makes for
// collection.Where(..).OrderBy(..).FirstOrDefault().Column: the APPLY becomes its input (a CROSS
// APPLY also keeps only the rows whose right side is not empty), and each column read from the right
// side becomes a correlated scalar subquery.
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.Interception;

namespace Cyrovio.Stubs
{
    public class ApplyRewriteInterceptor : IDbCommandTreeInterceptor
    {
        public void TreeCreated(DbCommandTreeInterceptionContext interceptionContext)
        {
            var tree = interceptionContext.Result as DbQueryCommandTree;
            if (tree == null || tree.DataSpace != DataSpace.SSpace)
                return;
            var query = tree.Query.Accept(new ApplyRewriter());
            if (!ReferenceEquals(query, tree.Query))
                interceptionContext.Result = new DbQueryCommandTree(tree.MetadataWorkspace, tree.DataSpace, query, true, tree.UseDatabaseNullSemantics);
        }

        private class ApplyRewriter : DefaultExpressionVisitor
        {
            /// <summary>
            /// Per variable that ranged over a rewritten APPLY: the APPLY, and the variable that now
            /// ranges over its input.
            /// </summary>
            private readonly Dictionary<string, KeyValuePair<DbApplyExpression, DbVariableReferenceExpression>> rewritten =
                new Dictionary<string, KeyValuePair<DbApplyExpression, DbVariableReferenceExpression>>();

            private static bool IsOneRowApply(DbExpression expression)
            {
                var apply = expression as DbApplyExpression;
                var limit = apply == null ? null : apply.Apply.Expression as DbLimitExpression;
                var count = limit == null ? null : limit.Limit as DbConstantExpression;
                return count != null && System.Convert.ToInt64(count.Value) == 1;
            }

            /// <summary>
            /// The one-row APPLY whose rows an expression yields, directly or through operators that
            /// keep the row type (Filter, Sort, Skip, Limit); null for any other expression.
            /// </summary>
            private static DbApplyExpression RowsOfApply(DbExpression expression)
            {
                if (IsOneRowApply(expression))
                    return (DbApplyExpression)expression;
                if (expression is DbFilterExpression)
                    return RowsOfApply(((DbFilterExpression)expression).Input.Expression);
                if (expression is DbSortExpression)
                    return RowsOfApply(((DbSortExpression)expression).Input.Expression);
                if (expression is DbSkipExpression)
                    return RowsOfApply(((DbSkipExpression)expression).Input.Expression);
                if (expression is DbLimitExpression)
                    return RowsOfApply(((DbLimitExpression)expression).Argument);
                return null;
            }

            protected override DbExpressionBinding VisitExpressionBinding(DbExpressionBinding binding)
            {
                var result = base.VisitExpressionBinding(binding);
                var apply = RowsOfApply(binding.Expression);
                if (apply != null)
                    rewritten[binding.VariableName] = new KeyValuePair<DbApplyExpression, DbVariableReferenceExpression>(apply, result.Variable);
                return result;
            }

            public override DbExpression Visit(DbApplyExpression expression)
            {
                if (!IsOneRowApply(expression))
                    return base.Visit(expression);
                var input = VisitExpression(expression.Input.Expression).BindAs(expression.Input.VariableName);
                if (expression.ExpressionKind == DbExpressionKind.OuterApply)
                    return input.Expression;
                return input.Filter(expression.Apply.Expression.IsEmpty().Not());
            }

            public override DbExpression Visit(DbPropertyExpression expression)
            {
                // Var(apply).<input> is now the input's own row.
                var variable = expression.Instance as DbVariableReferenceExpression;
                KeyValuePair<DbApplyExpression, DbVariableReferenceExpression> entry;
                if (variable != null && rewritten.TryGetValue(variable.VariableName, out entry)
                    && expression.Property.Name == entry.Key.Input.VariableName)
                    return entry.Value;

                // Var(apply).<right>.<column> becomes Element(Project(<right>, <column>)), with the
                // right side's reference to the input pointed at the variable over the input.
                var right = expression.Instance as DbPropertyExpression;
                variable = right == null ? null : right.Instance as DbVariableReferenceExpression;
                if (variable != null && rewritten.TryGetValue(variable.VariableName, out entry)
                    && right.Property.Name == entry.Key.Apply.VariableName)
                {
                    var subquery = entry.Key.Apply.Expression.Accept(new VariableReplacer(entry.Key.Input.VariableName, entry.Value));
                    string column = expression.Property.Name;
                    return subquery.Select(row => row.Property(column)).Element();
                }
                return base.Visit(expression);
            }
        }

        private class VariableReplacer : DefaultExpressionVisitor
        {
            private readonly string name;
            private readonly DbVariableReferenceExpression replacement;

            public VariableReplacer(string name, DbVariableReferenceExpression replacement)
            {
                this.name = name;
                this.replacement = replacement;
            }

            public override DbExpression Visit(DbVariableReferenceExpression expression)
            {
                return expression.VariableName == name ? replacement : base.Visit(expression);
            }
        }
    }
}
