/*
 * Assembles a SELECT statement from four optional clause buffers. Each buffer is created with its
 * keyword on first use and gets a separator on later calls. Field and Table build comma-separated
 * select and from lists. Condition and Join both append to the same where clause with "and", so
 * filters and join predicates appear in call order. Group fills the group by list. ToString emits
 * the clauses in fixed SQL order regardless of call order, and Empty clears the buffers so one
 * instance can build another statement.
 */
using System;
using System.Text;

namespace QuaraRel.DataBase
{
    public class SQLBuilder
    {
        /// <summary>
        /// The Condition overloads map each member to one operator: EQUAL =, MORE_EQUAL &gt;=,
        /// LESS_EQUAL &lt;=, MORE &gt;, LESS &lt;, DIFF !=.
        /// </summary>
        public enum COMPARATION : int { EQUAL, MORE_EQUAL, LESS_EQUAL, MORE, LESS, DIFF };
        /// <summary>
        /// Arithmetic operator that the five-argument Condition writes between field2 and the
        /// numeric value.
        /// </summary>
        public enum OPERATION : int { ADD, SUB, DIV, MULTI };
        /// <summary>
        /// LEFT and RIGHT put the (+) outer-join marker on one side of a predicate in the where
        /// clause; no JOIN keyword is ever written.
        /// </summary>
        public enum JOIN : int { INNER, LEFT, RIGHT, DIFF };

        /// <summary>
        /// A null buffer means its clause is omitted; for select and from it means ToString cannot
        /// build a statement yet.
        /// </summary>
        private StringBuilder select, from, where, groupBy;

        /// <summary>
        /// The first call starts "select " and later calls add a comma first, e.g. Field("a") then
        /// Field("b") gives "select a ,b ".
        /// </summary>
        public void Field(String field)
        {
            if (this.select == null)
                this.select = new StringBuilder("select ");
            else
                this.select.Append(",");

            this.select.Append(field);
            this.select.Append(" ");
        }

        /// <summary>
        /// Delegates with "field as alias" and then appends one more space, e.g. Field("x","y") on
        /// an empty builder gives "select x as y " followed by a second space.
        /// </summary>
        public void Field(String field, String alias)
        {
            this.Field(field + " as " + alias);
            this.select.Append(" ");
        }

        /// <summary>
        /// Uses the same pattern for the from list, e.g. Table("a") then Table("b") gives "from a
        /// ,b ". The tables are related only through Join predicates.
        /// </summary>
        public void Table(String table)
        {
            if (this.from == null)
                this.from = new StringBuilder("from ");
            else
                this.from.Append(",");

            this.from.Append(table);
            this.from.Append(" ");
        }

        /// <summary>
        /// The first predicate writes "where " and each later one writes "and ", so all predicates
        /// are ANDed together.
        /// </summary>
        private void StartCondition()
        {
            if (this.where == null)
                this.where = new StringBuilder("where ");
            else
                this.where.Append("and ");
        }

        public void Condition(String field, String value)
        {
            this.Condition(field, value, COMPARATION.EQUAL);
        }

        /// <summary>
        /// Compares field with a quoted string literal. Single quotes inside value are doubled, so
        /// it's becomes 'it''s'. A null value appends nothing, which gives field = ''.
        /// </summary>
        public void Condition(String field, String value, COMPARATION comparation)
        {
            if (this.where == null)
                this.where = new StringBuilder("where ");
            else
                this.where.Append("and ");

            this.where.Append(field);
            if (comparation.Equals(COMPARATION.EQUAL))
                this.where.Append(" = ");
            else if (comparation.Equals(COMPARATION.LESS))
                this.where.Append(" < ");
            else if (comparation.Equals(COMPARATION.MORE))
                this.where.Append(" > ");
            else if (comparation.Equals(COMPARATION.MORE_EQUAL))
                this.where.Append(" >= ");
            else if (comparation.Equals(COMPARATION.LESS_EQUAL))
                this.where.Append(" <= ");
            else if (comparation.Equals(COMPARATION.DIFF))
                this.where.Append(" != ");

            this.where.Append("'");
            this.where.Append(value == null ? null : value.Replace("'", "''"));
            this.where.Append("'");
            this.where.Append(" ");
        }

        public void Condition(String field, Decimal value)
        {
            this.Condition(field, value, COMPARATION.EQUAL);
        }

        /// <summary>
        /// Writes the number unquoted in invariant-culture format, so 1234.5 is written as 1234.5
        /// whatever the current culture's decimal separator is.
        /// </summary>
        public void Condition(String field, Decimal value, COMPARATION comparation)
        {
            this.StartCondition();

            this.where.Append(field);
            if (comparation.Equals(COMPARATION.EQUAL))
                this.where.Append(" = ");
            else if (comparation.Equals(COMPARATION.LESS))
                this.where.Append(" < ");
            else if (comparation.Equals(COMPARATION.MORE))
                this.where.Append(" > ");
            else if (comparation.Equals(COMPARATION.MORE_EQUAL))
                this.where.Append(" >= ");
            else if (comparation.Equals(COMPARATION.LESS_EQUAL))
                this.where.Append(" <= ");
            else if (comparation.Equals(COMPARATION.DIFF))
                this.where.Append(" != ");

            this.where.Append(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.where.Append(" ");
        }

        /// <summary>
        /// Writes field1, the comparison, field2, the operation and then the value, e.g.
        /// ("a","b",2,ADD,MORE) gives "a &gt; b + 2 ".
        /// </summary>
        public void Condition(String field1, String field2, Decimal value, OPERATION operation, COMPARATION comparation)
        {
            this.StartCondition();

            this.where.Append(field1);
            if (comparation.Equals(COMPARATION.EQUAL))
                this.where.Append(" = ");
            else if (comparation.Equals(COMPARATION.LESS))
                this.where.Append(" < ");
            else if (comparation.Equals(COMPARATION.MORE))
                this.where.Append(" > ");
            else if (comparation.Equals(COMPARATION.MORE_EQUAL))
                this.where.Append(" >= ");
            else if (comparation.Equals(COMPARATION.LESS_EQUAL))
                this.where.Append(" <= ");
            else if (comparation.Equals(COMPARATION.DIFF))
                this.where.Append(" != ");

            this.where.Append(field2);
            if (operation.Equals(OPERATION.ADD))
                this.where.Append(" + ");
            else if (operation.Equals(OPERATION.SUB))
                this.where.Append(" - ");
            else if (operation.Equals(OPERATION.DIV))
                this.where.Append(" / ");
            else if (operation.Equals(OPERATION.MULTI))
                this.where.Append(" * ");

            // Formats with the current culture and then turns commas into dots, so 2,5 under a
            // comma-decimal culture becomes 2.5.
            this.where.Append(value.ToString().Replace(",", "."));
            this.where.Append(" ");
        }

        public void Join(String field1, String field2)
        {
            this.Join(field1, field2, JOIN.INNER);
        }

        /// <summary>
        /// Writes a field-to-field predicate, e.g. Join("a.id","b.id",JOIN.LEFT) gives "a.id = b.id
        /// (+) ". The final else is reached only for a value outside the four named members.
        /// </summary>
        public void Join(String pField1, String pField2, JOIN pJoin)
        {
            if (this.where == null)
                this.where = new StringBuilder("where ");
            else
                this.where.Append("and ");

            this.where.Append(pField1);
            if (pJoin.Equals(JOIN.LEFT))
                this.where.Append(" = " + pField2 + " (+)");
            else if (pJoin.Equals(JOIN.RIGHT))
                this.where.Append(" (+)= " + pField2);
            else if (pJoin.Equals(JOIN.INNER))
                this.where.Append(" = " + pField2);
            else if (pJoin.Equals(JOIN.DIFF))
                this.where.Append(" != " + pField2);
            else
                this.where.Append(pField2);

            this.where.Append(" ");
        }

        /// <summary>
        /// Builds the group by list; unlike Field and Table, the separator here is ", " with a
        /// space.
        /// </summary>
        public void Group(String field)
        {
            if (this.groupBy == null)
                this.groupBy = new StringBuilder("group by ");
            else
                this.groupBy.Append(", ");

            this.groupBy.Append(field);
            this.groupBy.Append(" ");
        }

        /// <summary>
        /// Throws if no field or table has been added. Otherwise it joins select, from, where and
        /// group by in that order; each part already ends in a space, e.g. "select a from t where a
        /// = 1 ".
        /// </summary>
        public override String ToString()
        {
            if (this.select == null || this.from == null)
                throw new Exception("Instrução SQL mal formada!");

            StringBuilder builder = new StringBuilder();

            builder.Append(this.select.ToString());
            builder.Append(this.from.ToString());
            if (this.where != null)
                builder.Append(this.where.ToString());
            if (this.groupBy != null)
                builder.Append(this.groupBy.ToString());

            return builder.ToString();
        }

        /// <summary>
        /// Resets all four buffers to null, so the next call to any method starts its clause again.
        /// </summary>
        public void Empty()
        {
            this.select = null;
            this.from = null;
            this.where = null;
            this.groupBy = null;
        }
    }
}
