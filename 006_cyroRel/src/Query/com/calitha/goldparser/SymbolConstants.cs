namespace Query.com.calitha.goldparser
{	
	internal enum SymbolConstants:int
	{
		/// <summary>
		/// Values are symbol indexes: terminals 0 to 44, then nonterminals 45 to 83 in alphabetical
		/// order. Renumbering breaks the match with the tokens the tokenizer returns.
		/// </summary>
		SYMBOL_EOF = 0, // (EOF)
		SYMBOL_ERROR = 1, // (Error)
		/// <summary>
		/// No rule in RuleConstants uses this symbol; whitespace tokens carry no grammar meaning.
		/// </summary>
		SYMBOL_WHITESPACE = 2, // Whitespace
		SYMBOL_LPAREN = 3, // '('
		SYMBOL_RPAREN = 4, // ')'
		SYMBOL_TIMES = 5, // '*'
		SYMBOL_COMMA = 6, // ','
		SYMBOL_DOT = 7, // '.'
		/// <summary>
		/// '.*' is one token, apart from DOT then TIMES; it serves RULE_SELECTSUBLIST_DOTTIMES.
		/// </summary>
		SYMBOL_DOTTIMES = 8, // '.*'
		SYMBOL_LT = 9, // '<'
		SYMBOL_LTEQ = 10, // '<='
		SYMBOL_LTGT = 11, // '<>'
		SYMBOL_EQ = 12, // '='
		SYMBOL_GT = 13, // '>'
		SYMBOL_GTEQ = 14, // '>='
		SYMBOL_AND = 15, // and
		SYMBOL_ANY = 16, // any
		SYMBOL_AS = 17, // as
		SYMBOL_ASC = 18, // asc
		SYMBOL_BY = 19, // by
		SYMBOL_DATETIMESTRING = 20, // datetimeString
		SYMBOL_DESC = 21, // desc
		SYMBOL_FALSE = 22, // false
		SYMBOL_FROM = 23, // from
		SYMBOL_IDENTIFIER = 24, // Identifier
		SYMBOL_IN = 25, // in
		SYMBOL_IN_FOLDER = 26, // IN_FOLDER
		SYMBOL_IN_TREE = 27, // IN_TREE
		SYMBOL_INNER = 28, // inner
		SYMBOL_IS = 29, // is
		SYMBOL_JOIN = 30, // join
		SYMBOL_LEFT = 31, // left
		/// <summary>
		/// 'left outer' is one token, and there is no OUTER symbol, so LEFTOUTER is the only way to
		/// spell that join.
		/// </summary>
		SYMBOL_LEFTOUTER = 32, // 'left outer'
		SYMBOL_LIKE = 33, // like
		SYMBOL_NOT = 34, // not
		SYMBOL_NULL = 35, // null
		SYMBOL_NUMERICLITERAL = 36, // NumericLiteral
		SYMBOL_ON = 37, // on
		SYMBOL_OR = 38, // or
		SYMBOL_ORDER = 39, // order
		/// <summary>
		/// 'SCORE()' is one token including its parentheses, so nothing can appear between them.
		/// </summary>
		SYMBOL_SCORELPARENRPAREN = 40, // 'SCORE()'
		SYMBOL_SELECT = 41, // select
		SYMBOL_STRINGLITERAL = 42, // StringLiteral
		SYMBOL_TRUE = 43, // true
		SYMBOL_WHERE = 44, // where
		SYMBOL_BOOLEANFACTOR = 45, // <BooleanFactor>
		SYMBOL_BOOLEANLITERAL = 46, // <BooleanLiteral>
		SYMBOL_BOOLEANTERM = 47, // <Booleanterm>
		SYMBOL_BOOLEANTEST = 48, // <BooleanTest>
		SYMBOL_CMISQUERYSTATEMENT = 49, // <CmisQueryStatement>
		SYMBOL_COLUMNNAME = 50, // <ColumnName>
		SYMBOL_COLUMNREFERENCE = 51, // <ColumnReference>
		SYMBOL_COMPOP = 52, // <CompOp>
		SYMBOL_COMPARISONPREDICATE = 53, // <ComparisonPredicate>
		SYMBOL_DATETIMELITERAL = 54, // <DateTimeLiteral>
		SYMBOL_FOLDERID = 55, // <FolderId>
		SYMBOL_FOLDERPREDICATE = 56, // <FolderPredicate>
		SYMBOL_FROMCLAUSE = 57, // <FromClause>
		SYMBOL_INPREDICATE = 58, // <InPredicate>
		SYMBOL_INVALUELIST = 59, // <InValueList>
		SYMBOL_JOINSPECIFICATION = 60, // <JoinSpecification>
		SYMBOL_JOINTYPE = 61, // <JoinType>
		SYMBOL_JOINEDTABLE = 62, // <JoinedTable>
		SYMBOL_LIKEPREDICATE = 63, // <LikePredicate>
		SYMBOL_LITERAL = 64, // <Literal>
		SYMBOL_LITERALLIST = 65, // <LiteralList>
		SYMBOL_NULLPREDICATE = 66, // <NullPredicate>
		SYMBOL_NUMERICVALUEFUNCTION = 67, // <NumericValueFunction>
		SYMBOL_ORDERBYCLAUSE = 68, // <OrderByClause>
		SYMBOL_PREDICATE = 69, // <Predicate>
		SYMBOL_QUALIFIER = 70, // <Qualifier>
		SYMBOL_QUANTIFIEDCOMPARISONPREDICATE = 71, // <QuantifiedComparisonPredicate>
		SYMBOL_QUANTIFIEDINPREDICATE = 72, // <QuantifiedInPredicate>
		SYMBOL_SEARCHCONDITION = 73, // <SearchCondition>
		SYMBOL_SELECTFIELDS = 74, // <SelectFields>
		SYMBOL_SELECTLIST = 75, // <SelectList>
		SYMBOL_SELECTSUBLIST = 76, // <SelectSubList>
		SYMBOL_SIMPLETABLE = 77, // <SimpleTable>
		SYMBOL_SORTSPECIFICATION = 78, // <SortSpecification>
		SYMBOL_SORTSPECIFICATIONLIST = 79, // <SortSpecificationList>
		SYMBOL_TABLENAME = 80, // <TableName>
		SYMBOL_TABLEREFERENCE = 81, // <TableReference>
		SYMBOL_VALUEEXPRESSION = 82, // <ValueExpression>
		SYMBOL_WHERECLAUSE = 83, // <WhereClause>
	}

}
